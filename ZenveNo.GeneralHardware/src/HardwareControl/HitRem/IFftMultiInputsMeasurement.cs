/*
 * FFT measurement over several measuring inputs, with one control per input in
 * MeasureInputControls. It has the same averaging, window, frequency step and point-count members
 * as the single-input FFT measurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IFftMultiInputsMeasurement : IMeasurement
    {
        FftMultiInputsMeasurementDelegate NewMeasurement { get; set; }
        FftMultiInputsMeasurementDelegate NewRawMeasurement { get; set; }
        double FrequencyStep { get; }
        int PointCount { get; }
        int SingleMeasurementTime { get; }
        int AverageCount { get; set; }
        FftWindow FftWindow { get; set; }
        IMeasureInputControl[] MeasureInputControls { get; }
    }
}
