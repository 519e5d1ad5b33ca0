namespace ZenveNo.HardwareControl.Hardware
{
    public enum SignalType
    {
        None,
    }
}
