/*
 * Writes firmware from a stream and reads its version from the hardware or from data.
 */
using System.IO;

namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IFirmware
    {
        void Write(Stream data);
        string VersionInHardware();
        string VersionInData(Stream data);
    }
}
