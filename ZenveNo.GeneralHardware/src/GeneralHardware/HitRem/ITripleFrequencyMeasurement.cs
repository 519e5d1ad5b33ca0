namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Level at three frequencies at once.</summary>
    public interface ITripleFrequencyMeasurement : IHitRemBase
    {
        int Frequency2 { get; set; }
        int Frequency3 { get; set; }
        event SimpleMeasurementDelegate NewMeasurement;
    }
}
