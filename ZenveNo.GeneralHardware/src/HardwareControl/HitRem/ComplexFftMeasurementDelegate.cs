/*
 * Callback receiving the output and input spectra and their difference as arrays.
 */
namespace ZenveNo.HardwareControl.HitRem
{
    public delegate void ComplexFftMeasurementDelegate(double[] output, double[] input, double[] outputMinusInput);
}
