using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using ZenveNo.GeneralHardware.Auxiliary;

namespace ZALNERO.AUD.AUDCommon.FileSystem
{
    /// <summary>
    /// A local file system.
    /// </summary>
    public class LocalFileSystem : IFileSystem
    {
        /// <summary>
        /// The root path for the current file system.
        /// </summary>
        public string RootPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Ends with a backslash so callers can append a relative path directly: a folder X
                // yields X\.
                return (Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\");
            }
        }

        /// <summary>
        /// Gets a list of folder names inside a given folder.
        /// </summary>
        /// <param name="path">the folder.</param>
        /// <returns>a list of folder names.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] GetDirectories(string path)
        {
            // Each entry comes back prefixed with path, not as a bare folder name.
            return Directory.GetDirectories(path);
        }

        /// <summary>
        /// Gets a file.
        /// </summary>
        /// <param name="path">the file path.</param>
        /// <returns>the file.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public byte[] GetFile(string path)
        {
            // The whole file is loaded into one array sized from the stream length, filled by a
            // single Read call.
            using (FileStream fStream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] content = new byte[fStream.Length];
                fStream.Read(content, 0, (int)fStream.Length);
                return content;
            }
        }

        /// <summary>
        /// Opens a file dialog and allows browsing for a file.
        /// </summary>
        /// <param name="path">the path for the root of the browsing.</param>
        /// <returns>the path and name of the chosen file.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string BrowseForFile(string path)
        {
            OpenFileDialog fileBrowserDialog = new OpenFileDialog();
            fileBrowserDialog.InitialDirectory = path;
            // The result of ShowDialog is not checked, so FileName is returned however the dialog
            // was closed.
            fileBrowserDialog.ShowDialog();
            return fileBrowserDialog.FileName;
        }
    }
}
