namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Broadband level: each result gives the input level and the measured level.</summary>
    public interface IRmsMeasurement : IHitRemBase
    {
        event SimpleMeasurementDelegate NewMeasurement;
    }
}
