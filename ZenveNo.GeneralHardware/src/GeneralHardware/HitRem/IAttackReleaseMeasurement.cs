namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IAttackReleaseMeasurement : IHitRemBase
    {
    }
}
