/*
 * How a tone is presented: continuous, pulsed or warbled.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum PulsePresentation
    {
        Continuous,
        Pulse,
        Warble,
    }
}
