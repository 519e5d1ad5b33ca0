// Stands for RealFourierTransformation of the old MathNet library, which is not served; the
// transform is done by MathNet.Numerics 5 (Fourier.Forward, default options).
using MathNet.Numerics.IntegralTransforms;

namespace MathNet.Numerics.Transformations
{
    internal class RealFourierTransformation
    {
        public void TransformForward(double[] samples, out double[] fftReal, out double[] fftImag)
        {
            TransformForward(samples, 0, samples.Length, null, out fftReal, out fftImag);
        }

        /// <summary>Transforms count samples from offset, each multiplied by window when given.</summary>
        public void TransformForward(double[] samples, int offset, int count, double[] window,
            out double[] fftReal, out double[] fftImag)
        {
            var spectrum = new System.Numerics.Complex[count];
            for (int i = 0; i < count; i++)
            {
                spectrum[i] = samples[(offset + i) % samples.Length] * (window == null ? 1.0 : window[i]);
            }
            Fourier.Forward(spectrum, FourierOptions.Default);
            fftReal = new double[count];
            fftImag = new double[count];
            for (int i = 0; i < count; i++)
            {
                fftReal[i] = spectrum[i].Real;
                fftImag[i] = spectrum[i].Imaginary;
            }
        }
    }
}
