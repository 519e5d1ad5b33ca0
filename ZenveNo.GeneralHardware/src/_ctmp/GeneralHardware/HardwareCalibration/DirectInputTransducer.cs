namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public enum DirectInputTransducer
    {
        None,
    }
}
