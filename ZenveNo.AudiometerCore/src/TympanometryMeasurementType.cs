namespace ZenveNo.AudiometerCore
{
    /// <summary>
    /// The tympanometry measurement type, registered with the hardware as a calibration type.
    /// </summary>
    public class TympanometryMeasurementType
    {
    }
}
