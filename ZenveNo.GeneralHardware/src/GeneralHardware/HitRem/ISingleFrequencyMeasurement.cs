namespace ZenveNo.GeneralHardware.HitRem
{
    public interface ISingleFrequencyMeasurement : IHitRemBase
    {
    }
}
