namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    public interface IBatterySimulatorCalibration
    {
    }
}
