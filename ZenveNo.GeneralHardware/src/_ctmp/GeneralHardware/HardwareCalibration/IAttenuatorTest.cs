namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IAttenuatorTest
    {
    }
}
