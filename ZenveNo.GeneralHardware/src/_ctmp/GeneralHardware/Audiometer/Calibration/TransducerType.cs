namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    public enum TransducerType
    {
        None,
    }
}
