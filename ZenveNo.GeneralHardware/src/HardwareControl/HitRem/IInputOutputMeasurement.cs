/*
 * Measurement between a start and a stop level over a number of points, reporting through
 * NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IInputOutputMeasurement : IMeasurement
    {
        SimpleMeasurementDelegate NewMeasurement { get; set; }
        double StartLevel { get; set; }
        double StopLevel { get; set; }
        int MeasurePoints { get; set; }
    }
}
