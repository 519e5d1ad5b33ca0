/*
 * Chosen through CorrectionMethod on the FFT measurements; None is 0, so it is the enum's default.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public enum FftCorrectionMethod
    {
        None = 0,
        OneThird,
        HalfOctave,
        OneTwelth,
        OneTwentyfourth,
        TwoPointAverage,
        MultiplierAndOffset,
        UseDetailedCorrection,
    }
}
