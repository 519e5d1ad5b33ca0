namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IDelayMeasurement : IHitRemBase
    {
    }
}
