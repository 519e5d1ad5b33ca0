using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface ISweepOctaveMeasurement : IMeasurement
    {
        FrequencyMeasurementDelegate NewMeasurement { get; set; }
    }
}
