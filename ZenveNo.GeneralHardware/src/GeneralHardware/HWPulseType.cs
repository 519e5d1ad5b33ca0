/*
 * Tone presentation, continuous as the default, or pulsed or warbled.
 */
namespace ZenveNo.GeneralHardware
{
    public enum HWPulseType
    {
        Continuous,
        Pulse,
        Warble,
    }
}
