namespace ZenveNo.GeneralHardware.Auxiliary
{
    /// <summary>External switches of the device.</summary>
    public interface ISwitchControl
    {
        void SetSwitch(ArmstongSwitch armstongSwitch, bool on);
    }
}
