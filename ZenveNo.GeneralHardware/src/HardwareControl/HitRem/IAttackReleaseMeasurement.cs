/*
 * Attack-release measurement set by a low and a high level, pre-stimulus and measurement times and
 * a point count; results arrive through NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IAttackReleaseMeasurement : IMeasurement
    {
        AttackReleaseMeasurementDelegate NewMeasurement { get; set; }
        double LowLevel { get; set; }
        double HighLevel { get; set; }
        int PreStimulusTime { get; set; }
        int MeasurementTime { get; set; }
        int MeasurePoints { get; set; }
    }
}
