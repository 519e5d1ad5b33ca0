namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The transducer setup that calibration values are kept for.
    /// </summary>
    public interface ICalibrationSetup
    {
    }
}
