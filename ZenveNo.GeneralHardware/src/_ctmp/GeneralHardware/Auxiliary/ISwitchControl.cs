namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface ISwitchControl
    {
    }
}
