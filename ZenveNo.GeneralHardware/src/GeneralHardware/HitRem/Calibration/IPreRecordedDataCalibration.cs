using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    /// <summary>Records the spectrum of an input/output configuration at a level for later use.</summary>
    public interface IPreRecordedDataCalibration : IHitRemBase
    {
        int Level { get; set; }
        InputTransducer InputTransducer { get; set; }
        int[] Frequencies { get; }
        double[] PreRecordedData { get; }
        void DeletePreRecordedData();
        event FrequencyMeasurementDelegate NewSweepMeasurement;
        event FftMeasurementDelegate NewFftMeasurement;
    }
}
