using System.IO;
using ZenveNo.HardwareControl.Hardware;

namespace StorageBlocks
{
    /// <summary>
    /// Data storage of the simulated hardware: each block is a file in the data directory, so what
    /// is stored stays from one run to the next.
    /// </summary>
    internal class LicenseDataStorage : IDataStorage
    {
        private readonly string directory;

        public LicenseDataStorage(string directory)
        {
            this.directory = directory;
        }

        public int BlockSize
        {
            get
            {
                return -1;
            }
        }

        public byte[] this[int index]
        {
            get
            {
                string path = GetPath(index);
                // A block never written reads as empty.
                if (!File.Exists(path))
                {
                    return new byte[0];
                }
                return File.ReadAllBytes(path);
            }
            set
            {
                Directory.CreateDirectory(directory);
                File.WriteAllBytes(GetPath(index), value);
            }
        }

        private string GetPath(int index)
        {
            return Path.Combine(directory, "DataStorage" + index + ".bin");
        }
    }
}
