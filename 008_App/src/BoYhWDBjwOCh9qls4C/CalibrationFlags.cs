using System;

namespace BoYhWDBjwOCh9qls4C
{
    /// <summary>Flags of the DSP measurement control commands.</summary>
    [Flags]
    internal enum CalibrationFlags : short
    {
        None = 0,
        Enabled = 1,
        Complex = 2,
        LimitMaster = 4
    }
}
