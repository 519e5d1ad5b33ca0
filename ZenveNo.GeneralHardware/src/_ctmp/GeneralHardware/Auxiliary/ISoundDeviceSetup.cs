namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ISoundDeviceSetup
    {
    }
}
