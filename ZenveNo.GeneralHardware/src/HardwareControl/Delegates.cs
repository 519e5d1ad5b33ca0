namespace ZenveNo.HardwareControl
{
    public delegate void ConnectCalledDelegate();

    public delegate void DisconnectCalledDelegate(bool devicePresent);
}
