namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IPulse
    {
        PulseMode PulseMode { get; set; }
        int PulseOnTime { get; set; }
        int PulseOffTime { get; set; }
        void Apply();
    }
}
