/*
 * Implements the file system on top of the hardware's IFileHandler. The constructor takes the
 * handler and caches its remote documents folder once, and browsing then lists names from that
 * folder. RootPath reports the handler's local documents folder, while GetDirectories and GetFile
 * pass their paths straight to the handler.
 */
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.AUD.AUDCommon.FileSystem
{
    /// <summary>
    /// A file system implementation working on remote files.
    /// </summary>
    public class RemoteFileSystem : IFileSystem
    {
        private readonly IFileHandler m_fileHandler;
        private readonly IGeneralHardware m_hardware;
        private readonly string m_searchFolder;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemoteFileSystem(IGeneralHardware hardware)
        {
            // Nothing here checks for null; FileSystemCreator only builds this class when
            // GetInterface<IFileHandler>() is non-null.
            this.m_fileHandler = hardware.GetInterface<IFileHandler>();
            m_searchFolder = m_fileHandler.GetFolderPath(DirectoryLocation.RemoteDocuments);
            this.m_hardware = hardware;
        }

        public string RootPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_fileHandler.GetFolderPath(DirectoryLocation.LocalDocuments);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetDirectories(string path)
        {
            return m_fileHandler.GetDirectoryNames(path);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetFile(string path)
        {
            // When the hardware is disconnected, this returns null instead of calling the handler,
            // so callers must handle null.
            if (m_hardware.Connected)
            {
                return m_fileHandler.GetFile(path);
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BrowseForFile(string path)
        {
            if (m_fileHandler.UsesRemoteFileBrowser)
            {
                // In this branch the path argument is ignored, and the list comes from the cached
                // remote folder.
                RemoteFileBrowser fileBrowser = new RemoteFileBrowser(m_fileHandler.GetFileNames(this.m_searchFolder));
                if (fileBrowser.ShowDialog() == DialogResult.OK)
                {
                    // The folder and the selected name are joined with a backslash, so folder "F"
                    // and selection "a.txt" give "F\a.txt". An OK with no selection gives "F\".
                    return this.m_searchFolder + @"\" + fileBrowser.SelectedFile;
                }
            }
            else
            {
                OpenFileDialog fileBrowserDialog = new OpenFileDialog();
                fileBrowserDialog.InitialDirectory = path;
                fileBrowserDialog.ShowDialog();
                // If the dialog is cancelled, FileName stays empty, so the caller gets "".
                return fileBrowserDialog.FileName;
            }
            // This is reached only when the remote browser is closed without OK.
            return "";
        }
    }
}
