namespace ZenveNo.GeneralHardware.Audiometer
{
    public interface IMonitorOutput
    {
    }
}
