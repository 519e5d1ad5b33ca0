// Settings of the stand-in audiometer hardware (stubs/Usb, stubs/DirectSound, stubs/Interop): whether
// a device is attached and its serial. The environment variable MAGNUM_STANDIN_DEVICE=none starts
// the program with no device attached.
using System;

namespace Stubs
{
    public static class StandInDevice
    {
        private const int Marker = 0x5354414E;

        static StandInDevice()
        {
            Attached = Environment.GetEnvironmentVariable("MAGNUM_STANDIN_DEVICE") != "none";
            Serial = 20061;
            ProductName = "Magnum USB Audiometer";
        }

        public static bool Attached { get; set; }

        public static long Serial { get; set; }

        public static string ProductName { get; set; }

        /// <summary>
        /// Driver GUID of the device's sound interface; the interface offset and the serial are
        /// kept in it, as the device's driver does.
        /// </summary>
        public static Guid GetDeviceGuid(int interfaceOffset)
        {
            byte[] serial = BitConverter.GetBytes(Serial);
            return new Guid(Marker, 6, (short)interfaceOffset, serial);
        }

        /// <summary>
        /// The serial kept in a driver GUID of the device with the given product id and interface
        /// offset, or 0 for any other GUID.
        /// </summary>
        public static long GetSerial(Guid guid, int productId, int interfaceOffset)
        {
            byte[] bytes = guid.ToByteArray();
            if (BitConverter.ToInt32(bytes, 0) != Marker || BitConverter.ToInt16(bytes, 4) != productId || BitConverter.ToInt16(bytes, 6) != interfaceOffset)
                return 0;
            return BitConverter.ToInt64(bytes, 8);
        }

        public static bool IsDevice(Guid guid, int productId)
        {
            byte[] bytes = guid.ToByteArray();
            return BitConverter.ToInt32(bytes, 0) == Marker && BitConverter.ToInt16(bytes, 4) == productId;
        }
    }
}
