/*
 * Sweep measurement from StartFrequency to StopFrequency at a chosen resolution, reporting through
 * NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface ISweepOctaveMeasurement : IMeasurement
    {
        FrequencyMeasurementDelegate NewMeasurement { get; set; }
        SweepResolution Resolution { get; set; }
        int StartFrequency { get; set; }
        int StopFrequency { get; set; }
    }
}
