/*
 * Measurement returning reference and measured sample arrays at SampleRate, averaged over
 * AverageCount; QueueContainsData tells whether data is waiting.
 */
namespace ZenveNo.HardwareControl.HitRem
{
    public interface IRawSampleMeasurement : IMeasurement
    {
        TimeDelayMeasurementDelegate NewMeasurement { get; set; }
        TimeDelayMeasurementDelegate NewRawMeasurement { get; set; }
        int SampleRate { get; }
        int PointCount { get; }
        int AverageCount { get; set; }
        bool QueueContainsData { get; }
    }
}
