namespace ZenveNo.HardwareControl.HitRem
{
    public interface IRawSampleMeasurement : IMeasurement
    {
        TimeDelayMeasurementDelegate NewMeasurement { get; set; }
        TimeDelayMeasurementDelegate NewRawMeasurement { get; set; }
    }
}
