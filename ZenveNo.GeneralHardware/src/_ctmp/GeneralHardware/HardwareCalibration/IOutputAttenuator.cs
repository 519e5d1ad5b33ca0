namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IOutputAttenuator
    {
    }
}
