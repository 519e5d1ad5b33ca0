namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The standard that calibration values are kept against.
    /// </summary>
    public interface ICalibrationStandard
    {
    }
}
