namespace ZenveNo.GeneralHardware.DeviceSync
{
    public interface IXmlSession
    {
    }
}
