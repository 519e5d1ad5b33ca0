using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>The hardware RMS meter that measures levels on several inputs at once.</summary>
    public interface IRmsMeterControl
    {
        IMeasureInputControl MeasureInputControl { get; }
        RmsMeterMeasurementDelegate RmsMeterMeasurement { get; set; }
    }
}
