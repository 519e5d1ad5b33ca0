/*
 * Signature of the swept silent event: frequency, level and minimum level.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void EqInputNoiseSweptMeasurementDelegate(int frequency, double level, double minimumLevel);
}
