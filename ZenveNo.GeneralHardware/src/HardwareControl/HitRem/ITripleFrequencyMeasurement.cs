/*
 * Measurement at three set frequencies, reporting a simple result through NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface ITripleFrequencyMeasurement : IMeasurement
    {
        SimpleMeasurementDelegate NewMeasurement { get; set; }
        int Frequency1 { get; set; }
        int Frequency2 { get; set; }
        int Frequency3 { get; set; }
    }
}
