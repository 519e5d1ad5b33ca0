namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>A second signal played from an input to an output beside the measurement.</summary>
    public interface IAuxiliarySignal
    {
        bool Active { get; set; }
        double InputDamping { get; set; }
        double Level { get; set; }
        SignalType SignalType { get; set; }
    }
}
