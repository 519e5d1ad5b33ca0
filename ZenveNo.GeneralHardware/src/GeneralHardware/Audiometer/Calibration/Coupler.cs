/*
 * Coupler choices, with None as the default value.
 */
namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    public enum Coupler
    {
        None,
        Ear,
        Oaea,
    }
}
