/*
 * Signature of IHitRemBase.BatteryCurrent, passing an index and a current value.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void BatteryCurrentDelegate(int index, double current);
}
