namespace ZenveNo.GeneralHardware.Audiometer
{
    /// <summary>A monitor output of the hardware and where it is routed.</summary>
    public interface IMonitorOutput
    {
        MonitorOutput Output { get; set; }
        int MasterVolume { get; set; }
        bool SupportsMonitorRouting { get; }
        MonitorRouting MonitorRouting { get; set; }
    }
}
