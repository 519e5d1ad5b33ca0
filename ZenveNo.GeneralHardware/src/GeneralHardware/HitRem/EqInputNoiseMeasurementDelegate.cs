/*
 * Signature of IEqInputNoiseMeasurement.NewSilentMeasurement: noise level and minimum noise level.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void EqInputNoiseMeasurementDelegate(double noiseLevel, double minimumNoiseLevel);
}
