/*
 * Signature of events passing a level and a value, such as IRmsMeasurement.NewMeasurement.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void SimpleMeasurementDelegate(double level, double value);
}
