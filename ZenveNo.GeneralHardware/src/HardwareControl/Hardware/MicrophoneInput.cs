namespace ZenveNo.HardwareControl.Hardware
{
    public enum MicrophoneInput
    {
        None,
    }
}
