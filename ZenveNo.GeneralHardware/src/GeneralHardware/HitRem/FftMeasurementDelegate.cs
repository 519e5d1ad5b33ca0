/*
 * Signature of spectrum events: magnitude and phase arrays for one result.
 */
namespace ZenveNo.GeneralHardware.HitRem
{
    public delegate void FftMeasurementDelegate(double[] magnitudes, double[] phases);
}
