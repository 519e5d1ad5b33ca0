/*
 * Signature of IRmsMeter.RmsMeterMeasurement: an array of levels.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void RmsMeterMeasurementDelegate(double[] levels);
}
