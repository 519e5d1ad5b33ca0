namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IToneSwitch
    {
        bool ToneSwitch { get; set; }
    }
}
