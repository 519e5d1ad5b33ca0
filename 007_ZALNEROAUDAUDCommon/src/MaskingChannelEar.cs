/*
 * Ear choice for masking; Left is 0 and so the default.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingChannelEar
    {
        Left,
        Right
    }
}
