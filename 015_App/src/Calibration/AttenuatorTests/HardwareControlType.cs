using System;

namespace Calibration.AttenuatorTests
{
    /// <summary>
    /// Parts of the id of a hardware control measurement: the measurement group (bits 16 to 30,
    /// which RequestStart checks against the licence) and the kind of measurement in the low bits.
    /// </summary>
    [Flags]
    internal enum HardwareControlType
    {
        AttenuatorProduction = 0x0008,
        Measurement = 0x00010000
    }
}
