namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingHelperType
    {
        Off,
        Help,
        Automatic
    }
}
