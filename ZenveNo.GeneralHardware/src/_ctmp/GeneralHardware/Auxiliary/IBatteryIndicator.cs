namespace ZenveNo.GeneralHardware.Auxiliary
{
    public interface IBatteryIndicator
    {
        BatteryStatus Status { get; }
        event BatteryLevelChangedDelegate BatteryLevelChanged;
    }
}
