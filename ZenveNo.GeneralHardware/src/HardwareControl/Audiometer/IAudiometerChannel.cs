/*
 * One audiometer channel, exposing its filter, pulse and tone switch.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IAudiometerChannel
    {
        IFilter Filter { get; }
        IPulse Pulse { get; }
        IToneSwitch ToneSwitch { get; }
    }
}
