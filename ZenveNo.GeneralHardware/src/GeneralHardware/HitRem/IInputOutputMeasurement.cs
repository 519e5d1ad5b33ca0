namespace ZenveNo.GeneralHardware.HitRem
{
    /// <summary>Output level over a rising input level (input/output curve).</summary>
    public interface IInputOutputMeasurement : IHitRemBase
    {
        double StartLevel { get; set; }
        double StopLevel { get; set; }
        double Resolution { get; set; }
        double StimulusSpeed { get; set; }
        event SimpleMeasurementDelegate NewMeasurement;
    }
}
