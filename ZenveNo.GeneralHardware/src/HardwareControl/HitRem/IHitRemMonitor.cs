namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>Routes a measuring input to a monitor output.</summary>
    public interface IHitRemMonitor
    {
        int InputIndex { get; set; }
        int MonitorInputIndex { get; set; }
        int MonitorOutputIndex { get; set; }
        bool Active { get; set; }
        double Level { get; set; }
    }
}
