using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    /// <summary>Calibration of the hearing tube: a correction per 1/24-octave frequency.</summary>
    public interface ITubeCalibration : IHitRemBase
    {
        double[] CalibrationCurve { get; }
        int[] Frequencies { get; }
        bool IsLocalData { get; }
        void DeleteLocalData();
        void DeleteHardwareData();
        void Reload();
        void Save();
        event FrequencyMeasurementDelegate NewMeasurement;
    }
}
