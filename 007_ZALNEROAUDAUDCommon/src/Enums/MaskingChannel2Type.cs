namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingChannel2Type
    {
        NotAvalible,
        Manual,
        Reverse,
        Simultaneous,
        Alternated
    }
}
