/*
 * Harmonic distortion measurement with three events of one signature, differing by calculation and
 * by dB form, plus a spectrum event.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Harmonic distortion of a tone.</summary>
    public interface IHarmonicDistortionMeasurement : IHitRemBase
    {
        double FrequencyStep { get; }
        int SingleMeasurementTime { get; }
        event NewDistorsionMeasurementDelegate NewMeasurement;
        event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculation;
        event NewDistorsionMeasurementDelegate NewMeasurementAlternateCalculationIndB;
        event FftMeasurementDelegate NewFftMeasurement;
    }
}
