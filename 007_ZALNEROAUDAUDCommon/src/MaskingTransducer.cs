/*
 * Transducer kinds for masking, TDH as 0 through Other as 5.
 */
namespace ZALNERO.AUD.AUDCommon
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
