/*
 * Codes passed by IHitRemBase.Warning; None is 0 and so the default.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public enum WarningCode
    {
        None = 0,
        LowInputLevel = 1,
    }
}
