/*
 * Where bone masking goes: none, the same side, the other side, or both.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum BoneMasking
    {
        NoMasking,
        Ipsilateral,
        Contralateral,
        Both
    }
}
