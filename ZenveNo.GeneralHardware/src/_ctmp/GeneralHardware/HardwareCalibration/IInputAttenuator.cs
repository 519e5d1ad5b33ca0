namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IInputAttenuator
    {
    }
}
