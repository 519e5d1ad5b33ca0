namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>Route of the light outputs (SetLightRoute).</summary>
    internal enum LightRoute : short
    {
        Direct = 0,
        AB = 1,
        CD = 2
    }

    /// <summary>Pin level of an output pin (SetOutputPin).</summary>
    internal enum OutputPin : short
    {
        Pin1Low = 0,
        Pin1High = 1,
        Pin2Low = 2,
        Pin2High = 3
    }

    /// <summary>Bank an output pin command addresses.</summary>
    internal enum PinBank : short
    {
        Primary = 0,
        Secondary = 1
    }

    /// <summary>Which pulse settings SetPulseIndividual addresses.</summary>
    internal enum PulseTarget : short
    {
        All = 0,
        OnTime = 1,
        OffTime = 2
    }

    /// <summary>Transducer type of an output as the device knows it.</summary>
    internal enum HwTransducerType : short
    {
        Unspecified = 0
    }

    internal delegate void SpectrumDataDelegate(double[] values);
}
