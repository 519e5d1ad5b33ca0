/*
 * Creates and extracts zip archives with SharpZipLib and reports the outcome as a bool instead of
 * throwing. ZipFiles writes each non-empty source path as a top-level entry in one archive.
 * UnZipFile streams each entry to disk under an output folder and uses IsInsideDirectory to skip
 * entries whose resolved path lies outside that folder.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using System.Runtime.CompilerServices;

namespace ZALNERO.AUD.AUDCommon
{
    public static class ZipUtil
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ZipFiles(string[] sourceFiles, string outPutFileName)
        {
            try
            {
                using (ZipOutputStream s = new ZipOutputStream(File.Create(outPutFileName)))
                {
                    s.SetLevel(9); // 0 - store only to 9 - means best compression

                    byte[] buffer = new byte[4096];

                    foreach (string srcFile in sourceFiles)
                    {
                        // Null or empty paths are skipped. Only the file name becomes the entry
                        // name, so folders are not kept, and two sources with the same name in
                        // different folders give entries with the same name.
                        if (srcFile != null && srcFile.Length > 0)
                        {
                            ZipEntry entry = new ZipEntry(Path.GetFileName(srcFile));

                            // Entries are stamped with the current time, not the source file's
                            // modification time.
                            entry.DateTime = DateTime.Now;

                            s.PutNextEntry(entry);
                            using (FileStream fs = File.OpenRead(srcFile))
                            {
                                int sourceBytes;
                                // Copies the file in 4096-byte chunks until Read returns 0. The
                                // last pass writes zero bytes.
                                do
                                {
                                    sourceBytes = fs.Read(buffer, 0, buffer.Length);
                                    s.Write(buffer, 0, sourceBytes);
                                } while (sourceBytes > 0);

                            }
                        }
                    }
                    // Finish completes the archive before the stream is closed. An exception
                    // anywhere, such as a missing source file, goes to the catch and returns
                    // false.
                    s.Finish();
                    s.Close();
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool UnZipFile(string zipFileName, string outPutDir)
        {
            // A missing archive returns false without opening anything. Any exception during
            // extraction also returns false.
            if (File.Exists(zipFileName))
            {
                try
                {
                    using (ZipInputStream s = new ZipInputStream(File.OpenRead(zipFileName)))
                    {
                        ZipEntry theEntry;
                        while ((theEntry = s.GetNextEntry()) != null)
                        {
                            Console.WriteLine(theEntry.Name);
                            if (!IsInsideDirectory(outPutDir, theEntry.Name))
                                continue;
                            // Directory entries have an empty file name, so they only create their
                            // folder. File entries are read from the zip stream in 2048-byte
                            // blocks until Read returns 0 at the end of the current entry.
                            string directoryName = Path.GetDirectoryName(theEntry.Name);
                            string fileName = Path.GetFileName(theEntry.Name);
                            // create directory
                            if (directoryName.Length > 0)
                                Directory.CreateDirectory(outPutDir + "/" + directoryName);
                            if (fileName != String.Empty)
                                using (FileStream streamWriter = File.Create(outPutDir + "/" + theEntry.Name))
                                {
                                    int size = 2048;
                                    byte[] data = new byte[2048];
                                    while (true)
                                    {
                                        size = s.Read(data, 0, data.Length);
                                        if (size > 0)
                                            streamWriter.Write(data, 0, size);
                                        else
                                            break;
                                    }
                                }
                        }
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        private static bool IsInsideDirectory(string outPutDir, string entryName)
        {
            // Both paths are made absolute, and the base gets a trailing separator so that a
            // sibling folder sharing a prefix fails. With outPutDir C:\out, the entry
            // "..\outdata\a.txt" resolves to C:\outdata\a.txt, which does not start with C:\out\.
            // Case is ignored.
            string basePath = Path.GetFullPath(outPutDir + "/");
            string targetPath = Path.GetFullPath(outPutDir + "/" + entryName);
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }
}
