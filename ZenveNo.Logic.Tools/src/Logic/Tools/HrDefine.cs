namespace ZenveNo.Logic.Tools
{
    /// <summary>Messages and names used by the HRTF sound source and its calibration file.</summary>
    public static class HrDefine
    {
        public const string WRONG_SOUND_FORMAT = "Wrong sound format";
        public const string UNKNOWN_CHANNEL = "Unknown channel";
        public const string NO_SOUND_ERROR = "No sound loaded";
        public const string INCORRECT_PCM = "Incorrect PCM data";
        public const string CALIBRATION_FILE_EXT = ".cal.xml";
        public const string QUIESCENT_RESULT = "QuiescentResult";
        public const string VERSION = "HrtfCalibration";
        public const string VERSION_NUMBER = "1";
        public const string CA_LIB_TIME = " ms total, calibration save ms: ";
    }
}
