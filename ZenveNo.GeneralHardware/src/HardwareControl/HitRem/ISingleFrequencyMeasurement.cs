/*
 * Measurement at one frequency; results arrive through NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface ISingleFrequencyMeasurement : IMeasurement
    {
        FrequencyMeasurementDelegate NewMeasurement { get; set; }
    }
}
