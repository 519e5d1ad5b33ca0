/*
 * Test signals an output attenuator can play, from Silence (0) through noises, chirps, sines and
 * sweeps to filtered white noise (25), with values running without gaps.
 */
namespace ZenveNo.GeneralHardware.HardwareCalibration
{
    public enum TestSignal
    {
        /// <summary>
        /// Being 0, Silence is the value of a TestSignal that is never set.
        /// </summary>
        Silence = 0,
        BroadbandNoise100Hz_12kHz = 1,
        BroadbandNoise125Hz_20kHz = 2,
        FmChirp1000Hz = 3,
        FmChirpVariableFs = 4,
        FrequencyResponse0Hz_50kHz = 5,
        HarmonicSine = 6,
        ISTS = 7,
        ITC175Modified = 8,
        ITC175Normal = 9,
        LTBBN = 10,
        Left = 11,
        Noise = 12,
        NoiseLeft = 13,
        NoiseRight = 14,
        Right = 15,
        STBBN = 16,
        Sine = 17,
        Sinewave1000Hz = 18,
        SinewaveHigh = 19,
        SinewaveLow = 20,
        Sweep = 21,
        TwoToneSine = 22,
        White = 23,
        WhiteWithHpf = 24,
        WhiteWithLpf = 25,
    }
}
