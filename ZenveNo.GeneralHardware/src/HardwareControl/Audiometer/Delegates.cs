/*
 * Callback signatures for changes of audiometer input damping, level and pulse.
 */
namespace ZenveNo.HardwareControl.Audiometer
{
    public delegate void InputDampningChangedDelegate(double damping, int index);

    public delegate void LevelChangedDelegate(double level);

    public delegate void PulseChangeDelegate(bool on);
}
