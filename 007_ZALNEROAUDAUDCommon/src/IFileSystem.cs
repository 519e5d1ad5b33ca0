namespace ZALNERO.AUD.AUDCommon
{
    /// <summary>
    /// Where the speech material is read from: the local disk or the device's file handler.
    /// </summary>
    public interface IFileSystem
    {
        string RootPath { get; }

        string[] GetDirectories(string path);

        byte[] GetFile(string path);

        string BrowseForFile(string path);
    }
}
