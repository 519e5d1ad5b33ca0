/*
 * Signature of the time events of IDelayMeasurement: reference and measured arrays.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void DelayTimeMeasurementDelegate(double[] reference, double[] measured);
}
