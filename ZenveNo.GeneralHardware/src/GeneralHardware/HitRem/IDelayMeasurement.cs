/*
 * Delay measurement whose MeasureType chooses the kind of result; results come back through
 * events, while PerformExactAnalysis returns its array directly.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Delay between the reference and the measuring input.</summary>
    public interface IDelayMeasurement : IHitRemBase
    {
        DelayMeasureType MeasureType { get; set; }
        double FrequencyStep { get; }
        int AverageCount { get; set; }
        int SingleMeasurementTime { get; }
        string WaveFileName { get; set; }
        double[] PerformExactAnalysis();
        event DelayMeasurementDelegate NewMeasurement;
        event DelayTimeMeasurementDelegate NewTimeMeasurement;
        /// <summary>
        /// Same signature as NewTimeMeasurement: a reference array and a measured array.
        /// </summary>
        event DelayTimeMeasurementDelegate NewRawTimeMeasurement;
        event FftMeasurementDelegate NewFftMeasurement;
    }
}
