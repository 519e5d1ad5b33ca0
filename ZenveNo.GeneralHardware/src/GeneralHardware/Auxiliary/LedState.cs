/*
 * Diode states for ILedControl: off, on, or interval.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum LedState
    {
        Off,
        On,
        Interval,
    }
}
