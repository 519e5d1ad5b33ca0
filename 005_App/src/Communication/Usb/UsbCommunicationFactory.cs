using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Auxiliary;
using ZenveNo.StandardCommunication;
using ZenveNo.UsbCommunication;

namespace Communication.Usb
{
    /// <summary>
    /// Creates the communication with a USB device.
    /// </summary>
    class UsbCommunicationFactory
    {
        /// <summary>
        /// Every call returns a new UsbCommunication for the given location. Nothing is cached or
        /// shared.
        /// </summary>
        internal static IStandardCommunication CreateUsbCommunication(int location)
        {
            return new UsbCommunication(location);
        }
    }
}
