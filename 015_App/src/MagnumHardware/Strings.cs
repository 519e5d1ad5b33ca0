namespace MagnumHardware
{
    /// <summary>
    /// Element names and default values of the Magnum calibration and hardware XML files.
    /// </summary>
    internal static class Strings
    {
        public const string Node_Application = "Application";
        public const string Node_NextCalibrationDate = "NextCalibrationDate";
        public const string Node_CalibrationContact = "CalibrationContact";
        public const string Node_OutputTransducers = "OutputTransducers";
        public const string Node_DAC = "DAC";
        public const string Node_DacOffset = "DacOffset";
        public const string Node_DacGain = "DacGain";
        public const string Default_DacOffset = "4040";
        public const string Default_DacGain = "1.005";
        public const string Format_DateTime = "yyyy-MM-ddTHH:mm:ss";
    }
}
