/*
 * Value of IEqInputNoiseMeasurement.EqInputNoiseType, with Adc as 0 and DacToAdc as 1.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public enum EqInputNoiseType
    {
        Adc = 0,
        DacToAdc = 1,
    }
}
