// Stands in for Math.NET Iridium (MathNet.Iridium.dll, not served by any package registry): the
// complex number, the real Fourier transformation and the window functions that 014 and 016 call.
// The transforms and windows are computed by the MathNet.Numerics package.
using System;
using System.Linq;
using MathNet.Numerics.IntegralTransforms;

namespace MathNet.Numerics
{
    public struct Complex
    {
        public Complex(double real, double imag)
        {
            Real = real;
            Imag = imag;
        }

        public double Real { get; set; }
        public double Imag { get; set; }

        public static Complex I
        {
            get { return new Complex(0, 1); }
        }

        public double Modulus
        {
            get { return Math.Sqrt(Real * Real + Imag * Imag); }
        }

        public double ModulusSquared
        {
            get { return Real * Real + Imag * Imag; }
        }

        public double Argument
        {
            get { return Math.Atan2(Imag, Real); }
        }

        public Complex Exponential()
        {
            double e = Math.Exp(Real);
            return new Complex(e * Math.Cos(Imag), e * Math.Sin(Imag));
        }

        public static implicit operator Complex(double value)
        {
            return new Complex(value, 0);
        }

        public static Complex operator -(Complex z)
        {
            return new Complex(-z.Real, -z.Imag);
        }

        public static Complex operator +(Complex a, Complex b)
        {
            return new Complex(a.Real + b.Real, a.Imag + b.Imag);
        }

        public static Complex operator -(Complex a, Complex b)
        {
            return new Complex(a.Real - b.Real, a.Imag - b.Imag);
        }

        public static Complex operator *(Complex a, Complex b)
        {
            return new Complex(a.Real * b.Real - a.Imag * b.Imag, a.Real * b.Imag + a.Imag * b.Real);
        }

        public static Complex operator /(Complex a, Complex b)
        {
            double d = b.Real * b.Real + b.Imag * b.Imag;
            return new Complex((a.Real * b.Real + a.Imag * b.Imag) / d, (a.Imag * b.Real - a.Real * b.Imag) / d);
        }
    }
}

namespace MathNet.Numerics.Transformations
{
    /// <summary>
    /// Discrete Fourier transformation of real samples: the forward transform is not scaled, the
    /// backward one divides by the length, so backward(forward(x)) gives x.
    /// </summary>
    public class RealFourierTransformation
    {
        public void TransformForward(double[] samples, out double[] fftReal, out double[] fftImag)
        {
            TransformForward(samples, 0, samples.Length, null, out fftReal, out fftImag);
        }

        /// <summary>
        /// Transforms length samples from start, each multiplied by the window when one is given.
        /// </summary>
        public void TransformForward(double[] samples, int start, int length, double[] window, out double[] fftReal, out double[] fftImag)
        {
            System.Numerics.Complex[] data = new System.Numerics.Complex[length];
            for (int i = 0; i < length; i++)
                data[i] = new System.Numerics.Complex(samples[start + i] * (window == null ? 1.0 : window[i]), 0);
            Fourier.Forward(data, FourierOptions.Matlab);
            fftReal = data.Select(c => c.Real).ToArray();
            fftImag = data.Select(c => c.Imaginary).ToArray();
        }

        public void TransformBackward(double[] fftReal, double[] fftImag, out double[] samples)
        {
            System.Numerics.Complex[] data = new System.Numerics.Complex[fftReal.Length];
            for (int i = 0; i < data.Length; i++)
                data[i] = new System.Numerics.Complex(fftReal[i], fftImag[i]);
            Fourier.Inverse(data, FourierOptions.Matlab);
            samples = data.Select(c => c.Real).ToArray();
        }
    }
}

namespace MathNet.SignalProcessing.Windowing
{
    /// <summary>
    /// A window function of Width points.
    /// </summary>
    public abstract class Window
    {
        protected Window()
        {
            Width = 1;
        }

        public int Width { get; set; }

        public double[] CopyToArray()
        {
            return Compute(Width);
        }

        protected abstract double[] Compute(int width);
    }

    public class BartlettWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.Bartlett(width);
        }
    }

    public class HannWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.Hann(width);
        }
    }

    public class HammingWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.Hamming(width);
        }
    }

    public class BlackmanWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.Blackman(width);
        }
    }

    public class BlackmanHarrisWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.BlackmanHarris(width);
        }
    }

    public class FlatTopWindow : Window
    {
        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.FlatTop(width);
        }
    }

    public class GaussWindow : Window
    {
        private readonly double sigma;

        public GaussWindow(double sigma)
        {
            this.sigma = sigma;
        }

        protected override double[] Compute(int width)
        {
            return MathNet.Numerics.Window.Gauss(width, sigma);
        }
    }
}
