/*
 * Builds the USB communication object, setting the class-wide slowest transfer rate before
 * constructing it.
 */
using ZenveNo.StandardCommunication;

namespace UsbDevices
{
    internal static class UsbCommunicationFactory
    {
        public static IStandardCommunication CreateCommunication()
        {
            ZenveNo.UsbCommunication.UsbCommunication.SlowestTransferRate = 15000;
            return new ZenveNo.UsbCommunication.UsbCommunication(6);
        }
    }
}
