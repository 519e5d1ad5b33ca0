namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IAttenuatorCalibration
    {
    }
}
