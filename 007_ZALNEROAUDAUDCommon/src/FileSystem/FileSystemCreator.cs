using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.AUD.AUDCommon.FileSystem
{
    /// <summary>
    /// Creates a local or remote file system depending on whether the hardware provides a file handler.
    /// </summary>
    public static class FileSystemCreator
    {
        /// <summary>
        /// Creates an implementatin of <see cref="IFileSystem"/>.
        /// </summary>
        /// <param name="hardware">the used hardware.</param>
        /// <returns>a new file system instance.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IFileSystem CreateFileSystem(IGeneralHardware hardware)
        {
            // The presence of an IFileHandler on the hardware decides the kind; RemoteFileSystem
            // fetches it again in its constructor and relies on it being there.
            if (hardware.GetInterface<IFileHandler>() == null)
            {
                return new LocalFileSystem();
            }
            else
            {
                return new RemoteFileSystem(hardware);
            }
        }
    }
}
