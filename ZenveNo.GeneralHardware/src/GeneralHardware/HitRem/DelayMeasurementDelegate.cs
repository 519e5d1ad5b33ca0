/*
 * Signature of IDelayMeasurement.NewMeasurement, passing one array of delay values.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void DelayMeasurementDelegate(double[] values);
}
