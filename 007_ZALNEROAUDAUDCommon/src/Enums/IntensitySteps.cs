/*
 * Step sizes valued by declaration order, so Five_dB is 2, not 5.
 */
namespace ZALNERO.AUD.AUDCommon.Enums
{
    public enum IntensitySteps
    {
        One_dB,
        Two_dB,
        Five_dB
    }
}
