/*
 * Declares connecting to and disconnecting from a device, with disconnect taking a force flag.
 */
namespace DeviceConnection
{
    internal interface IDeviceConnection
    {
        void Connect();
        void Disconnect(bool force);
    }
}
