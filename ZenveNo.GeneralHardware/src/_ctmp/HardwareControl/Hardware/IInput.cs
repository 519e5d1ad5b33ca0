namespace ZenveNo.HardwareControl.Hardware
{
    public interface IInput
    {
        int Index { get; }
        MicrophoneInput Input { get; set; }
    }
}
