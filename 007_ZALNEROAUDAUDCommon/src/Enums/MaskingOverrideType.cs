namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingOverrideType
    {
        Na,
        Off,
        Help,
        Auto
    }
}
