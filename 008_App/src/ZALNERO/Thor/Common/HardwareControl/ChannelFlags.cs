/*
 * Bit flags combined into the 16-bit measure-mode value; DockedControl sends None to switch
 * measuring off.
 */
using System;

namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>Bits of the device's measure mode (MeasureMode command).</summary>
    [Flags]
    internal enum ChannelFlags : short
    {
        None = 0,
        Sounder = 0x0001,
        Measuring = 0x0002,
        Continuous = 0x0004,
        IgnoreNoise = 0x0008,
        RmsMeter = 0x0010,
        Calibration = 0x0020,
        ExternalSignal = 0x0040,
        EgysEnabled = 0x0080,
        /// <summary>
        /// Equals 0x7E: every bit except Sounder and EgysEnabled.
        /// </summary>
        MeasurementMask = Measuring | Continuous | IgnoreNoise | RmsMeter | Calibration | ExternalSignal
    }
}
