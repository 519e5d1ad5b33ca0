namespace ZALNERO.Thor.Common.HardwareControl
{
    /// <summary>The measurement the device runs, sent with SetMeasuringType.</summary>
    internal enum MeasuringType : short
    {
        None = 0,
        Rms = 1,
        SingleFrequency = 2,
        Fft = 3,
        RawSample = 4,
        AttackRelease = 5,
        IntermodulatedDistortion = 6
    }
}
