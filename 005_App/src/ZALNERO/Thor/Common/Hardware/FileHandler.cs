using System;

using ZenveNo.GeneralHardware.Auxiliary;

using IOFile = System.IO.File;
using IODirectory = System.IO.Directory;
using Microsoft.Win32;
using System.IO;

namespace ZALNERO.Thor.Common.Hardware
{
    /// <summary>
    /// FileHandler for a local FileSystem.
    /// </summary>
    public class FileHandler : IFileHandler
    {
        /// <summary>
        /// Gets a value, that indicates wether this <see cref="IFileHandler"/> uses
        /// the <see cref="ZenveNo.GeneralHardware.RemoteFileBrowser.RemoteFileForm"/> to 
        /// select the file which is then read out using the file handler.
        /// </summary>
        public bool UsesRemoteFileBrowser => false;

        /// <summary>
        /// Return the path of the wanted <see cref="DirectoryLocation"/>.
        /// </summary>
        /// <param name="location">The wanted <see cref="DirectoryLocation"/>.</param>
        /// <returns>The full path of the wanted <see cref="DirectoryLocation"/>.</returns>
        public string GetFolderPath(DirectoryLocation location)
        {
            switch (location)
            {
                case DirectoryLocation.Installation:
                    // The installation path is read from a machine-wide registry key. Without that
                    // key (no installer ran, or no registry) it is the folder of this assembly.
                    RegistryKey hklm = Registry.LocalMachine;
                    RegistryKey folder = hklm.OpenSubKey(@"SOFTWARE\Evrovex\THORInstall");
                    if (folder == null)
                        return Path.GetDirectoryName(typeof(FileHandler).Assembly.Location) + Path.DirectorySeparatorChar;
                    else
                        return folder.GetValue("installpath").ToString();

                case DirectoryLocation.ApplicationData:
                    // Every data folder lives under the machine-wide CommonApplicationData folder,
                    // so all users share it. Each returned path ends in a separator so that file
                    // names can be appended directly.
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\";

                case DirectoryLocation.LocalApplicationData:
                    // Local and user application data also map under the common folder, not under
                    // per-user profile folders.
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\LocalAppData\";

                case DirectoryLocation.UserApplicationData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\UserData\";

                case DirectoryLocation.MeasurementData:
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Measurements\";

                case DirectoryLocation.Temporary:
                    // Temporary resolves to the same folder as ApplicationData.
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\";

                case DirectoryLocation.LocalDocuments:
                case DirectoryLocation.RemoteDocuments:
                    // The documents the program reads, such as the speech material (one folder per CD).
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Documents\";

                default:
                    // Any location not handled above throws instead of returning a path.
                    throw new ArgumentOutOfRangeException("location");
            }
        }

        /// <summary>
        /// Retrieves the names of the subdirectories in the specified directory.
        /// </summary>
        /// <param name="path">The path to search.</param>
        /// <returns>An array of the full names (including paths) of subdirectories in the specified
        /// path.</returns>
        /// <exception cref="System.IO.IOException">path is a filename.-or- A network error has occurred.</exception>
        public string[] GetDirectoryNames(string path)
        {
            // Returns full paths, not bare directory names. An empty directory gives an empty
            // array.
            return IODirectory.GetDirectories(path);
        }

        /// <summary>
        /// Retrieves the names of the files in the specified directory.
        /// </summary>
        /// <param name="path">The directory from which to retrieve the files.</param>
        /// <returns>An array of the full names (including paths) for the files in the specified directory.</returns>
        /// <exception cref="System.IO.IOException">path is a file name.-or- A network error has
        /// occurred.</exception>
        public string[] GetFileNames(string path)
        {
            // Returns full paths of files directly in the directory, without subdirectories.
            return IODirectory.GetFiles(path);
        }

        /// <summary>
        /// Retrieves the names of the files in the specified directory,
        /// that match the <paramref name="filter"/>.
        /// </summary>
        /// <param name="path">The directory from which to retrieve the files.</param>
        /// <param name="filter">The filter with the file extensions which should be considered.</param>
        /// <returns>An array of the full names (including paths) for the files in the specified directory.</returns>
        /// <exception cref="System.IO.IOException">path is a file name.-or-
        /// A network error has occurred.</exception>
        public string[] GetFileNames(string path, string filter)
        {
            // The filter is a search pattern with * and ? wildcards, for example "*.xml".
            return IODirectory.GetFiles(path, filter);
        }

        /// <summary>
        /// Opens a binary file, reads the contents of the file into a byte array.
        /// </summary>
        /// <param name="path">The file to open for reading.</param>
        /// <returns>A byte array containing the contents of the file.</returns>
        /// <exception cref="System.ArgumentException">path is a zero-length string, contains only
        /// whitespace, or contains one or more invalid characters.-or-path refers to a non-file
        /// device, such as "con:", "com1:", "lpt1:", etc. in an NTFS environment.</exception>
        /// <exception cref="System.ArgumentNullException">path is null.</exception>
        /// <exception cref="System.IO.FileNotFoundException">The file cannot be found.</exception>
        /// <exception cref="System.IO.IOException">An I/O error occurred while opening the
        /// file.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid (for
        /// example, it is on an unmapped drive).</exception>
        /// <exception cref="System.NotSupportedException">path refers to a non-file device, such as
        /// "con:", "com1:", "lpt1:", etc. in a non-NTFS environment.</exception>
        public byte[] GetFile(string path)
        {
            // FileMode.Open throws FileNotFoundException when the file does not exist. The buffer
            // is sized from Length, and the cast limits it to int range.
            FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[file.Length];
            file.Read(data, 0, (int)file.Length);
            file.Close();
            return data;
        }

        /// <summary>
        /// Creates or overwrites a file for writing a byte array in sequential mode.
        /// </summary>
        /// <param name="path">The file to be opened for writing.</param>
        /// <param name="data">The data to be written in the file.</param>
        public void SetFile(string path, byte[] data)
        {
            // FileMode.Create truncates an existing file and creates a new one otherwise. The
            // containing directory must already exist.
            FileStream file = new FileStream(path, FileMode.Create);
            file.Write(data, 0, data.Length);
            file.Close();
        }

        /// <summary>
        /// Deletes a file.
        /// </summary>
        /// <param name="path">The name of the file to be deleted.</param>
        /// <exception cref="System.ArgumentException">path is a zero-length string, contains only
        /// white space, or contains one or more invalid characters as defined by
        /// InvalidPathChars.-or-path refers to a non-file device, such as "con:", "com1:", "lpt1:",
        /// etc. in an NTFS environment.</exception>
        /// <exception cref="System.ArgumentNullException">path is null.</exception>
        /// <exception cref="System.IO.IOException">There is an open handle on the file, and the
        /// operating system is Windows XP or earlier. This open handle can result from enumerating
        /// directories and files. For more information, see How to: Enumerate Directories and
        /// Files.-or-path is a directory.-or-The file is being used by another process.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid; for
        /// example, it is on an unmapped drive.</exception>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required
        /// permission.</exception>
        /// <exception cref="System.IO.PathTooLongException">The specified path, file name, or both
        /// exceed the system-defined maximum length. For example, for Windows-based platforms, paths
        /// must be less than 248 characters, and file names must be less than 260
        /// characters.</exception>
        /// <exception cref="System.NotSupportedException">path refers to a non-file device, such as
        /// "con:", "com1:", "lpt1:", etc. in a non-NTFS environment.</exception>
        public void DeleteFile(string path)
        {
            // File.Delete does not throw when the file is absent. It does throw when the directory
            // in the path is missing.
            IOFile.Delete(path);
        }

        /// <summary>
        /// Creates a directory.
        /// </summary>
        /// <param name="path">The directory to create.</param>
        /// <exception cref="System.ArgumentException">path is a zero-length string, contains only
        /// whitespace, or contains one or more invalid characters.</exception>
        /// <exception cref="System.ArgumentNullException">path is null.</exception>
        /// <exception cref="System.IO.IOException">Directory already exists.-or-A file or directory
        /// with the same name already exists.-or-The directory specified by path is read-only or
        /// not empty.-or-A subdirectory or file in path already exists or sharing violation occurs.
        /// For example, this exception is thrown when the directory cannot be deleted because it is
        /// in use by another process.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">The specified path is invalid (for
        /// example, it is on an unmapped drive).</exception>
        public void CreateDirectory(string path)
        {
            // Directory.CreateDirectory creates every missing parent folder. If the directory
            // already exists, the call does nothing.
            IODirectory.CreateDirectory(path);
        }

        /// <summary>
        /// Deletes a directory.
        /// </summary>
        /// <param name="path">The name of the directory to be deleted.</param>
        /// <exception cref="System.ArgumentException">path is a zero-length string, contains only
        /// whitespace, contains one or more invalid characters as defined by
        /// GetInvalidPathChars().-or-path refers to a non-file device, such as "con:", "com1:", "lpt1:",
        /// etc., or a UNC share name without a file component.</exception>
        /// <exception cref="System.ArgumentNullException">path is null.</exception>
        /// <exception cref="System.IO.IOException">path is a file name.-or-A file with the same name
        /// and location specified by path exists.-or-The directory specified by path is read-only,
        /// or recursive is false and path is not an empty directory.-or-The directory is the
        /// application's current working directory.-or-The directory contains a read-only file.-or-
        /// The directory is being used by another process.</exception>
        /// <exception cref="System.IO.DirectoryNotFoundException">path does not exist or could not be
        /// found.-or-The specified path is invalid (for example, it is on an unmapped drive).</exception>
        /// <exception cref="System.UnauthorizedAccessException">The caller does not have the required
        /// permission.</exception>
        public void DeleteDirectory(string path)
        {
            // The non-recursive overload is used, so the directory must be empty or an IOException
            // is thrown.
            IODirectory.Delete(path);
        }
    }
}
