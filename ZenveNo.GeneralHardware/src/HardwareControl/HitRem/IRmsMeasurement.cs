/*
 * RMS level measurement; results arrive through NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IRmsMeasurement : IMeasurement
    {
        SimpleMeasurementDelegate NewMeasurement { get; set; }
    }
}
