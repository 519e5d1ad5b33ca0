using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    /// <summary>Calibration of the coupler: a correction per 1/24-octave frequency.</summary>
    public interface ICouplerCalibration : IHitRemBase
    {
        double[] CalibrationCurve { get; set; }
        event FrequencyMeasurementDelegate NewMeasurement;
    }
}
