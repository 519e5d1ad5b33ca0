using System;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Kind of a curve measurement in a measurement sequence. A linearization precorrects the
    /// output, so it carries the Precorrected bit.
    /// </summary>
    [Flags]
    internal enum MeasurementFlags
    {
        None = 0,
        Precorrected = 0x01,
        CalibrationMeasurement = 0x02,
        Linearization = 0x04 | Precorrected,
        Fft = 0x08,
        CrossCurveExcitationNoise = 0x10,
    }
}
