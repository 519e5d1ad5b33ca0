namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface ICalibrationInformation
    {
    }
}
