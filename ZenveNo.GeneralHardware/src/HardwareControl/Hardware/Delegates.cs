/*
 * Callbacks for requesting sound buffers and for connect and disconnect notices.
 */
namespace ZenveNo.HardwareControl.Hardware
{
    public delegate void RequestSoundDelegate(byte[] buffer);

    public delegate void ConnectCalledDelegate();

    public delegate void DisconnectCalledDelegate(bool devicePresent);
}
