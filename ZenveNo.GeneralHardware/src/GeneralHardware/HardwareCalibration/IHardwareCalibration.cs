/*
 * Hardware calibration data: offset, gain and THD sets for the input and output attenuator lists
 * and for the monitor and talk back attenuators, plus offset and gain pairs for battery voltage
 * and current.
 */
using System.Collections.Generic;
using System.Xml;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>The hardware's own calibration: attenuators and battery measurement.</summary>
    public interface IHardwareCalibration
    {
        IList<IAttenuatorCalibration> InputAttenuators { get; }
        IList<IAttenuatorCalibration> OutputAttenuators { get; }
        IAttenuatorCalibration MonitorAttenuator { get; }
        IAttenuatorCalibration TalkbackAttenuator { get; }
        short BatteryVoltageOffset { get; set; }
        float BatteryVoltageGain { get; set; }
        short BatteryCurrentOffset { get; set; }
        float BatteryCurrentGain { get; set; }
    }
}
