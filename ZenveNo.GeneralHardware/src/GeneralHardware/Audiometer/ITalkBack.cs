namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>The operator listening to the patient's microphone.</summary>
    public interface ITalkBack
    {
        double Level { get; set; }
        double MinLevel { get; }
        double MaxLevel { get; }
        bool SoundOn { get; set; }
    }
}
