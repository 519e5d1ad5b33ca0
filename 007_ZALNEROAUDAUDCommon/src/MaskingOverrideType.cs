/*
 * Override choices; Na is 0, ahead of Off, Help and Auto.
 */
namespace ZALNERO.AUD.AUDCommon
{
    public enum MaskingOverrideType
    {
        Na,
        Off,
        Help,
        Auto
    }
}
