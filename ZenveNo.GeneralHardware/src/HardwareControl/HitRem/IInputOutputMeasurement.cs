using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IInputOutputMeasurement : IMeasurement
    {
        SimpleMeasurementDelegate NewMeasurement { get; set; }
    }
}
