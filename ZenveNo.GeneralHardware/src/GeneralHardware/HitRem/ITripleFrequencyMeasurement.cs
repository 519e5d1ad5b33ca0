namespace ZenveNo.GeneralHardware.HitRem
{
    public interface ITripleFrequencyMeasurement : IHitRemBase
    {
    }
}
