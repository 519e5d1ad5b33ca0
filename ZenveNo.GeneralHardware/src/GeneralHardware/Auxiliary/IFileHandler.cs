/*
 * Path-based file operations: folder lookup per DirectoryLocation, listing directories and files
 * with an optional filter, reading and writing whole files as byte arrays, and creating or
 * deleting files and folders.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>Files and folders of the device side.</summary>
    public interface IFileHandler
    {
        bool UsesRemoteFileBrowser { get; }
        string GetFolderPath(DirectoryLocation location);
        string[] GetDirectoryNames(string path);
        string[] GetFileNames(string path);
        string[] GetFileNames(string path, string filter);
        byte[] GetFile(string path);
        void SetFile(string path, byte[] data);
        void DeleteFile(string path);
        void CreateDirectory(string path);
        void DeleteDirectory(string path);
    }
}
