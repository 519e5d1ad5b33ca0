namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IHardwareCalibration
    {
    }
}
