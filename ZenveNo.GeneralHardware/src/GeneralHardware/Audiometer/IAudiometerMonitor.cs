namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The operator listening to what a channel presents.</summary>
    public interface IAudiometerMonitor
    {
        double Level { get; set; }
        double MinLevel { get; }
        double MaxLevel { get; }
        bool SoundOn { get; set; }
    }
}
