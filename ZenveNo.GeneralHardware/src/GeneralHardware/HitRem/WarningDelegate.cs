/*
 * Signature of IHitRemBase.Warning, passing one WarningCode.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void WarningDelegate(WarningCode code);
}
