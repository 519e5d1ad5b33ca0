using System;

namespace ZenveNo.HardwareControl.Audiometer
{
    /// <summary>Filters an audiometer channel can apply; the filter tools combine them as bits.</summary>
    [Flags]
    public enum FilterType
    {
        None = 0,
        ComodulationMasking = 0x0001,
        Contralateral = 0x0002,
        IpsilateralWithNBN = 0x0004,
        HighFreqFF = 0x0008,
        FreeField = 0x0010,
        HLS = 0x0020,
        Limiter = 0x0040,
        Low = 0x0080,
        HighPass = 0x0100,
        Measurement = 0x0200,
    }
}
