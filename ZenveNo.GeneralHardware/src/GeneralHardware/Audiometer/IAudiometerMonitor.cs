namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The operator listening to what a channel presents.</summary>
    public interface IAudiometerMonitor
    {
        double Level { get; set; }
        double MinLevel { get; }
        double MaxLevel { get; }
        bool SoundOn { get; set; }
        /// <summary>Whether channel 1 or 2 is heard on the monitor.</summary>
        bool this[int channel] { get; set; }
    }
}
