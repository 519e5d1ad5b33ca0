namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingResult
    {
        No,
        Yes,
        Maybe
    }
}
