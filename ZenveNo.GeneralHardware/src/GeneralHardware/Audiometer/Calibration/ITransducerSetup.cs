namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    public interface ITransducerSetup
    {
    }
}
