/*
 * Step sizes in dB, where each member's value equals its dB count.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum IntensityDecreseFrequencySteps
    {
        Zero_dB = 0,
        Five_dB = 5,
        Ten_dB = 10,
        Fifteen_dB = 15,
        Twenty_dB = 20
    }
}
