namespace ZenveNo.GeneralHardware
{
    /// <summary>Grants the device to one measurement at a time.</summary>
    public interface IMeasurementLogic
    {
        bool RequestStart(IMeasurement measurement);
        bool RequestStart(IMonitorActivity activity);
        void StopMeasurement(IMeasurement measurement);
        IMeasurement ActiveMeasurement { get; }
    }
}
