namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public enum DirectOutputTransducer
    {
        None,
    }
}
