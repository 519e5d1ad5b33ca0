namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The speech audiometry measurement type, registered with the hardware as a calibration type.
    /// </summary>
    public class SpeechMeasurementType
    {
    }
}
