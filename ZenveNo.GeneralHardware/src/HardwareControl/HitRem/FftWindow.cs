namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>Window applied before the FFT of a hardware FFT measurement.</summary>
    public enum FftWindow
    {
        Rectangular = 0,
        Hanning,
        Hamming,
        Flat,
        Adaptive,
    }
}
