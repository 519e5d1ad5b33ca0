/*
 * Battery simulator calibration: a test voltage and impedance, plus an offset and gain for voltage
 * and for current; results arrive through the inherited NewMeasurement.
 */
using ZenveNo.GeneralHardware.HitRem;

namespace ZenveNo.GeneralHardware.HitRem.Calibration
{
    /// <summary>Calibration of the battery simulator's voltage and current measurement.</summary>
    public interface IBatterySimulatorCalibration : IRmsMeasurement
    {
        double TestVoltage { get; set; }
        double TestImpedance { get; set; }
        short VoltageOffset { get; set; }
        float VoltageGain { get; set; }
        short CurrentOffset { get; set; }
        float CurrentGain { get; set; }
    }
}
