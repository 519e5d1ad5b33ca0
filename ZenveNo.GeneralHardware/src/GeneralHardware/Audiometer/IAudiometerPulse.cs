/*
 * Pulse on and off times and presentation style of a channel.
 */
namespace ZenveNo.GeneralHardware.Audiometer
{
    public interface IAudiometerPulse
    {
        int OnTime { get; set; }
        int OffTime { get; set; }
        PulsePresentation PulsePresentation { get; set; }
    }
}
