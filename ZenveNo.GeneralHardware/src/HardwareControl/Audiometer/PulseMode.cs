/*
 * Pulsing modes of a tone, from off to on/off and off/on pulsing.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public enum PulseMode
    {
        Off,
        ToneSwitch,
        OnOffPulsing,
        OffOnPulsing,
        SwitchOnThenPulsePerPulseOnTime,
        SwitchOnThenPulsePerPulseOffTime,
    }
}
