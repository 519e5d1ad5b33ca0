namespace ZenveNo.GeneralHardware
{
    /// <summary>An activity that may run beside a measurement (monitoring, talk back).</summary>
    public interface IMonitorActivity
    {
    }
}
