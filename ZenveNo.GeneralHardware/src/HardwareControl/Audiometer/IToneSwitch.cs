/*
 * Tone switch with mute, mode and switch time; one call sets the switch and the mode together.
 */
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IToneSwitch
    {
        bool Mute { get; set; }
        bool ToneSwitch { get; set; }
        ToneSwitchMode Mode { get; set; }
        int ToneSwitchTime { get; set; }
        void SetToneSwitchWhenDone(bool value);
        void SetToneSwitchAndMode(bool value, ToneSwitchMode mode);
    }
}
