/*
 * FFT spectrum measurement; each result comes as magnitude and phase arrays, full and octave-band,
 * and each of these two forms also has a Raw event.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Spectrum of the measuring input, in full and in 1/24-octave resolution.</summary>
    public interface IFftMeasurement : IHitRemBase
    {
        double FrequencyStep { get; }
        int AverageCount { get; set; }
        int SingleMeasurementTime { get; }
        bool Linearization { get; set; }
        double LinearizationLevel { get; set; }
        string WaveFileName { get; set; }
        double CrestFactor { get; }
        IAuxiliarySignal AuxiliarySignal { get; }
        FftCorrectionMethod CorrectionMethod { get; set; }
        /// <summary>
        /// A 201-point CorrectionCurve; CorrectionCurve.NoCorrection is its flat 0 dB form, a power
        /// factor of 1 at every point.
        /// </summary>
        CorrectionCurve OutputCorrection { get; set; }
        double[] OctaveFrequencies { get; }
        event FftMeasurementDelegate NewMeasurement;
        event FftMeasurementDelegate NewRawMeasurement;
        event FftMeasurementDelegate NewOctaveMeasurement;
        event FftMeasurementDelegate NewRawOctaveMeasurement;
    }
}
