namespace ZenveNo.HardwareControl.Audiometer
{
    public delegate void InputDampningChangedDelegate(double damping);

    public delegate void LevelChangedDelegate(double level);

    public delegate void PulseChangeDelegate(bool on);

    public delegate void VuMeterDataDelegate(double level);
}
