/*
 * Talk back calibration run as a measurement: level, offset, gain and THD settings, with VU meter
 * data from the input.
 */
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>Calibrates the talk back input.</summary>
    public interface ITalkBackCalibration : IMeasurement
    {
        int Level { get; set; }
        short Offset { get; set; }
        float Gain { get; set; }
        short Thd { get; set; }
        event VuMeterDelegate VuMeterData;
    }
}
