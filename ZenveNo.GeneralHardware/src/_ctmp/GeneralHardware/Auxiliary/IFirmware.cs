namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IFirmware
    {
    }
}
