namespace ZALNERO.AUD.AUDCommon.Enums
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
