/*
 * Callback signatures for battery level and status changes, sound device changes, power source
 * changes and keyboard key events.
 */
namespace ZenveNo.GeneralHardware.Auxiliary
{
    public delegate void BatteryLevelChangedDelegate(int level);

    public delegate void BatteryStatusChangedDelegate(BatteryStatus status);

    public delegate void DeviceChangedDelegate(string device);

    public delegate void PowerStatusChangedDelegate(PowerStatus powerStatus);

    public delegate void KeyDelegate(Key key);
}
