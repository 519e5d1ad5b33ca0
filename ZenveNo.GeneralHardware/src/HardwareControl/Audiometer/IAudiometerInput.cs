/*
 * Audiometer input with a settable damping level and a change event.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public interface IAudiometerInput
    {
        double InputDamping { get; set; }
        event InputDampningChangedDelegate InputDampningChanged;
    }
}
