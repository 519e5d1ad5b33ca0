namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Listening to the measuring input during a measurement.</summary>
    public interface IMonitor
    {
        bool Active { get; set; }
        double Level { get; set; }
    }
}
