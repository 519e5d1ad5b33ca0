namespace ZenveNo.HardwareControl.HitRem
{
    /// <summary>Window applied before the FFT of a hardware FFT measurement.</summary>
    public enum FftWindow
    {
        Unwindowed = 0,
        Hanning,
        Hamming,
        Flat,
    }
}
