namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IFileHandler
    {
        string GetFolderPath(DirectoryLocation location);
    }
}
