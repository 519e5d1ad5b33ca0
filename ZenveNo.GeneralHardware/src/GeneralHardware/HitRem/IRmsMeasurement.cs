namespace ZenveNo.GeneralHardware.HitRem
{
    public interface IRmsMeasurement : IHitRemBase
    {
    }
}
