/*
 * Status colours; Transparent is 0 and so the default, Gray is 6.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingStatusColor
    {
        Transparent,
        Green,
        Yellow,
        Amber,
        AmberHigh,
        Purple,
        Gray
    }
}
