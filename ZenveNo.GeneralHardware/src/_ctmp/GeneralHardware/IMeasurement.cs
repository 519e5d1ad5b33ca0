namespace ZenveNo.GeneralHardware
{
    public interface IMeasurement
    {
        int MeasurementId { get; }
        bool Running { get; }
        void Start();
        void Stop();
        bool GetFeatureSupported(string feature);
        event EndMeasurementDelegate EndMeasurement;
    }
}
