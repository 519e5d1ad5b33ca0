using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    public interface IAttackReleaseMeasurement : IMeasurement
    {
        AttackReleaseMeasurementDelegate NewMeasurement { get; set; }
    }
}
