/*
 * Ways the free-field speakers can be arranged, mono or left/right.
 */
namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    public enum FreeFieldConfiguration
    {
        Mono,
        LeftAndRightSame,
        LeftAndRightDifferent,
        LeftOnly,
        RightOnly,
    }
}
