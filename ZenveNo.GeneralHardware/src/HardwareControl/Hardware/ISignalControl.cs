/*
 * The signal an output plays: its type, source input, master channel, frequency and warble values,
 * with ApplyWarble for the warble.
 */
namespace ZenveNo.HardwareControl.Hardware
{
    public interface ISignalControl
    {
        SignalType SignalType { get; set; }
        IInput InputChannel { get; set; }
        int MasterChannel { get; set; }
        int Frequency { get; set; }
        double WarbleFrequency { get; set; }
        double WarbleIntensity { get; set; }
        void ApplyWarble();
    }
}
