namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IOutputCalibration
    {
    }
}
