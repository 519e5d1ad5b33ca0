namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public interface IHardwareCalibration
    {
        short BatteryVoltageOffset { get; set; }
        float BatteryVoltageGain { get; set; }
        short BatteryCurrentOffset { get; set; }
        float BatteryCurrentGain { get; set; }
    }
}
