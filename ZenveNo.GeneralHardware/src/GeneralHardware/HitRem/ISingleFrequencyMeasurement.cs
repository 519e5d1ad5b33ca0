namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Level at the set frequency.</summary>
    public interface ISingleFrequencyMeasurement : IHitRemBase
    {
        event FrequencyMeasurementDelegate NewMeasurement;
    }
}
