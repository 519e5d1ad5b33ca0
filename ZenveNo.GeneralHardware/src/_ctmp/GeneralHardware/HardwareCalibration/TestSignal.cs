namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public enum TestSignal
    {
        Silence,
    }
}
