using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface ITripleFrequencyMeasurement : IMeasurement
    {
        SimpleMeasurementDelegate NewMeasurement { get; set; }
    }
}
