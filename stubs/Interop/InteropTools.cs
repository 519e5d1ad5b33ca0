// Stands in for the native InteropTools.dll (its two exports, declared by 016's InteropTools.cs):
// tells whether a DirectSound driver GUID belongs to a USB device of a product id, and reads the
// device serial from it. Answers for the stand-in device of stubs/Usb.
using System;

namespace ZALNERO.Magnum.Hardware.MagnumHardwareControl
{
    public static class InteropTools
    {
        public static long GetSerialFromDirectSoundGuid(Guid guid, int pid, int interfaceIndex)
        {
            return Stubs.StandInDevice.GetSerial(guid, pid, interfaceIndex);
        }

        public static bool IsHardwareType(Guid guid, int pid)
        {
            return Stubs.StandInDevice.IsDevice(guid, pid);
        }
    }
}
