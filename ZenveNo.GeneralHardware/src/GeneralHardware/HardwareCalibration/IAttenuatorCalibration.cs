/*
 * Offset, gain and THD values of one attenuator, each paired with a read-only sequence of limits
 * for that value.
 */
using System.Collections.Generic;

namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    /// <summary>Calibration values of one attenuator.</summary>
    public interface IAttenuatorCalibration
    {
        short Offset { get; set; }
        float Gain { get; set; }
        short Thd { get; set; }
        IEnumerable<short> OffsetLimits { get; }
        IEnumerable<float> GainLimits { get; }
        IEnumerable<short> ThdLimits { get; }
    }
}
