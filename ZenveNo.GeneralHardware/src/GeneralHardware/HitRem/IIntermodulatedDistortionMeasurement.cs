namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Intermodulation distortion of two tones a frequency distance apart.</summary>
    public interface IIntermodulatedDistortionMeasurement : IHitRemBase
    {
        double FrequencyStep { get; }
        int SingleMeasurementTime { get; }
        int FrequencyDistance { get; set; }
        event NewDistorsionMeasurementDelegate NewMeasurement;
        event FftMeasurementDelegate NewFftMeasurement;
    }
}
