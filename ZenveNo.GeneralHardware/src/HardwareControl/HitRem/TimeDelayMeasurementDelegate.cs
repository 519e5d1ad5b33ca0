/*
 * Callback receiving the reference and measured sample arrays, the type IRawSampleMeasurement
 * uses.
 */
namespace ZenveNo.HardwareControl.HitRem
{
    public delegate void TimeDelayMeasurementDelegate(double[] reference, double[] measured);
}
