/*
 * Modes of a channel's tone switch, with ToneSwitch (0) as the default.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum ToneSwitchMode
    {
        ToneSwitch = 0,
        Continuous = 1,
        Pulse = 2,
        Warble = 3,
        FullPulse = 4,
        HalfPulse = 5,
    }
}
