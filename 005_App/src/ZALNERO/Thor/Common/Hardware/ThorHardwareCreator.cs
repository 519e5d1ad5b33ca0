using ZenveNo.GeneralHardware;
using AudiometerHardwareAdapter;

namespace ZALNERO.Thor.Common.Hardware
{
    /// <summary>
    /// Creates the Thor hardware on its USB device.
    /// </summary>
    public static class ThorHardwareCreator
    {
        /// <summary>USB product id of the Thor audiometer (0xA001 is the legacy module).</summary>
        private const int ThorProductId = 0xA002;

        public static IGeneralHardware CreateHardware()
        {
            return new AudiometerDevice(ThorProductId);
        }
    }
}
