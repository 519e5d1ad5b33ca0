/*
 * Extended range states a hardware channel reports, with 0 meaning none.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public enum ExtendedRangeMode
    {
        NoExtendedRange = 0,
        Cut = 1,
        Mode0 = 2,
    }
}
