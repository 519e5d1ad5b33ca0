namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface ITalkBackCalibration
    {
    }
}
