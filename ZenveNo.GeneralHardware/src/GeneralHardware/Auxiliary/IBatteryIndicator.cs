/*
 * Battery level and charging status, each with its own change event.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IBatteryIndicator
    {
        int Level { get; }
        BatteryStatus Status { get; }
        event BatteryLevelChangedDelegate BatteryLevelChanged;
        event BatteryStatusChangedDelegate BatteryStatusChanged;
    }
}
