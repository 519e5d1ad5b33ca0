/*
 * Signature of IFftMultiInputsMeasurement events: a jagged array of magnitudes, with no phases.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void FftMultiInputsMeasurementDelegate(double[][] magnitudes);
}
