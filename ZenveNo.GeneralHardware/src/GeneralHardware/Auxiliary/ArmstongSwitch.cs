/*
 * The two external switches that ISwitchControl.SetSwitch turns on or off.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public enum ArmstongSwitch
    {
        AR1,
        AR2,
    }
}
