/*
 * FFT measurement with an average count and a window choice. It reports its frequency step, point
 * count and single-run time, and hands out results and raw results through two callbacks.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IFftMeasurement : IMeasurement
    {
        double FrequencyStep { get; }
        int PointCount { get; }
        int SingleMeasurementTime { get; }
        int AverageCount { get; set; }
        FftWindow FftWindow { get; set; }
        FftMeasurementDelegate NewMeasurement { get; set; }
        FftMeasurementDelegate NewRawMeasurement { get; set; }
    }
}
