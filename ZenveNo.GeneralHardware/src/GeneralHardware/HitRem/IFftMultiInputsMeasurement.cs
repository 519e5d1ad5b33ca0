/*
 * FFT measurement over the inputs in MeasuringTransducers, with the same averaging, linearization
 * and correction settings as IFftMeasurement but no auxiliary signal or octave events.
 */
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Spectra of several measuring inputs at once.</summary>
    public interface IFftMultiInputsMeasurement : IHitRemBase
    {
        double FrequencyStep { get; }
        int AverageCount { get; set; }
        int SingleMeasurementTime { get; }
        bool Linearization { get; set; }
        double LinearizationLevel { get; set; }
        string WaveFileName { get; set; }
        double CrestFactor { get; }
        FftCorrectionMethod CorrectionMethod { get; set; }
        CorrectionCurve OutputCorrection { get; set; }
        IList<InputTransducer> MeasuringTransducers { get; set; }
        /// <summary>
        /// Both events pass a double[][] of magnitudes and no phases.
        /// </summary>
        event FftMultiInputsMeasurementDelegate NewMeasurement;
        event FftMultiInputsMeasurementDelegate NewRawMeasurement;
    }
}
