/*
 * Per-channel test settings: signal, frequency, filter, a level in the chosen LevelMode, tone
 * switch and pulsing, mute and extended range. HardwareChannel1 exposes the output side behind the
 * channel.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>One audiometer channel as the test logic sets it.</summary>
    public interface IVirtualChannel
    {
        IHardwareChannel HardwareChannel1 { get; }
        SignalType SignalType { get; set; }
        IAudiometerPulse Pulse { get; }
        bool ToneSwitch { get; set; }
        ToneSwitchMode ToneSwitchMode { get; set; }
        bool Mute { get; set; }
        bool ExtendedRange { get; set; }
        double Level { get; set; }
        LevelMode LevelMode { get; set; }
        int Frequency { get; set; }
        FilterType FilterType { get; set; }
    }
}
