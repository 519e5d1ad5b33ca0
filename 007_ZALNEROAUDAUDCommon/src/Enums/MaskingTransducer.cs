namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum MaskingTransducer
    {
        TDH,
        Bone,
        FF,
        Inserts,
        InsertMasking,
        Other
    }
}
