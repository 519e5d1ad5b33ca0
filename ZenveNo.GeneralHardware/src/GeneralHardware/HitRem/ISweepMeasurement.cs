namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Level over a frequency sweep in steps of the sweep resolution.</summary>
    public interface ISweepMeasurement : IHitRemBase
    {
        int StartFrequency { get; set; }
        int StopFrequency { get; set; }
        SweepResolution Resolution { get; set; }
        event FrequencyMeasurementDelegate NewMeasurement;
    }
}
