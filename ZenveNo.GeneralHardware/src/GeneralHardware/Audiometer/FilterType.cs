/*
 * Filter types for calibration data and channel settings. Undefined (0) is the enum's default
 * value.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum FilterType
    {
        Undefined = 0,
        AboveHFLimitLinear = 1,
        AboveHFLimitNonLinear = 2,
        FFEquiv = 3,
        FlatLinear = 4,
        FlatNonLinear = 5,
        FreeField = 6,
        Hearingloss = 7,
        Linear = 8,
        NonLinear = 9,
        Standard = 10,
        Unweighted = 11,
    }
}
