namespace ZenveNo.HardwareControl.Hardware
{
    public enum SignalType
    {
        None,
        PINK_NOISE,
        PureToneOut,
        SILENCE,
        SIMPLE_SINE,
        WAVEFILE,
        WHITE_NOISE,
        Warble,
        WaveFile,
        WhiteNoise,
    }
}
