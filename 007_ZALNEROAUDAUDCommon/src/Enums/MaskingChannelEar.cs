namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingChannelEar
    {
        Left,
        Right
    }
}
