/*
 * Folder kinds that IFileHandler.GetFolderPath turns into a path on the device side.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum DirectoryLocation
    {
        Installation,
        ApplicationData,
        LocalApplicationData,
        UserApplicationData,
        MeasurementData,
        Temporary,
        LocalDocuments,
        RemoteDocuments,
    }
}
