namespace ZenveNo.HardwareControl.Hardware
{
    public enum OutputTransducer
    {
        None,
    }
}
