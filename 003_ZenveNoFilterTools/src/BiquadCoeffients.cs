/*
 * Computes the six coefficients of a second-order (biquad) filter section from a sampling rate, a
 * centre or corner frequency, a gain in dB and a bandwidth value. The three public wrappers each
 * fix the filter shape and forward to CalculateCoefficients. CalculateCoefficients derives the
 * shared intermediate values once and then applies the formulas for the chosen shape. The result
 * is a fresh array in the order b0, b1, b2, a0, a1, a2, with a0 left unnormalized.
 */
namespace ZenveNo.FilterTools
{
    public static class BiquadCoeffients
    {
        /// <summary>
        /// CalculateCoefficients handles all eight shapes, but only HighPass, LowPass and BandPass
        /// can be reached from outside, through the wrappers below.
        /// </summary>
        public enum Type
        {
            Peak,
            SinglePoleAllpass,
            TwoPoleAllpass,
            BandPass,
            LowPass,
            HighPass,
            LowShelf,
            HighShelf,
        }

        /// <summary>
        /// gain has no effect on this shape or on the other two wrappers, because only Peak and the
        /// shelf formulas use A or beta.
        /// </summary>
        public static double[] HighPass(double samplingFrequency, double frequency, double gain, double relativeBandwidth)
        {
            return CalculateCoefficients(samplingFrequency, Type.HighPass, frequency, gain, relativeBandwidth);
        }

        public static double[] LowPass(double samplingFrequency, double frequency, double gain, double relativeBandwidth)
        {
            return CalculateCoefficients(samplingFrequency, Type.LowPass, frequency, gain, relativeBandwidth);
        }

        public static double[] BandPass(double samplingFrequency, double frequency, double gain, double relativeBandwidth)
        {
            return CalculateCoefficients(samplingFrequency, Type.BandPass, frequency, gain, relativeBandwidth);
        }

        /// <summary>
        /// https://ccrma.stanford.edu/~jos/filters/Biquad.html
        /// </summary>
        static private double[] CalculateCoefficients(double samplingFrequency, Type type, double frequency, double gain, double relativeBandwidth)
        {
            // A is the square root of the linear amplitude for gain in dB: 6 dB gives 10^0.15 ≈
            // 1.413, and 0 dB gives exactly 1.
            var A = System.Math.Pow(10.0, gain / 40.0);
            // Normalized angular frequency in radians per sample: 1000 Hz at 48000 Hz gives about
            // 0.1309, and a frequency of half the sampling rate gives π.
            var w0 = System.Math.PI * 2.0 * (frequency / samplingFrequency);
            var sinw0 = System.Math.Sin(w0);
            var cosw0 = System.Math.Cos(w0);
            // relativeBandwidth is a divisor here and in beta, so zero produces infinite or NaN
            // coefficients rather than an exception. With 1000 Hz at 48000 Hz and
            // relativeBandwidth 0.7071, alpha ≈ 0.1305 / 1.4142 ≈ 0.0923.
            var alpha = sinw0 / (2.0 * relativeBandwidth);
            var beta = System.Math.Sqrt(A) / relativeBandwidth;
            // Used only by SinglePoleAllpass.
            var e = System.Math.Exp(-w0);

            double b0, b1, b2, a0, a1, a2;

            // Every case sets all six values. a1 and a2 take the form +2·cosw0 and alpha − 1
            // rather than −2·cosw0 and 1 − alpha, and nothing is divided by a0, so whoever applies
            // them must use the matching sign convention and scaling.
            switch (type)
            {
                case Type.Peak:
                    b0 = 1.0 + alpha * A;
                    b1 = -2.0 * cosw0;
                    b2 = 1.0 - alpha * A;
                    a0 = 1.0 + alpha / A;
                    a1 = 2.0 * cosw0;
                    a2 = -1.0 + alpha / A;
                    break;
                case Type.SinglePoleAllpass:
                    b0 = e;
                    b1 = -1.0;
                    b2 = 0.0;
                    a0 = 1.0;
                    a1 = e;
                    a2 = 0.0;
                    break;
                case Type.TwoPoleAllpass:
                    b0 = 1.0 - sinw0;
                    b1 = -2.0 * cosw0;
                    b2 = 1.0 + sinw0;
                    a0 = 1.0 + sinw0;
                    a1 = 2.0 * cosw0;
                    a2 = sinw0 - 1.0;
                    break;
                case Type.BandPass:
                    b0 = alpha;
                    b1 = 0.0;
                    b2 = -alpha;
                    a0 = 1.0 + alpha;
                    a1 = 2.0 * cosw0;
                    a2 = alpha - 1.0;
                    break;
                case Type.LowPass:
                    b0 = (1.0 - cosw0) * 0.5;
                    b1 = 1.0 - cosw0;
                    b2 = (1.0 - cosw0) * 0.5;
                    // With the example numbers above, a0 is about 1.0923 here, not 1.
                    a0 = 1.0 + alpha;
                    a1 = 2.0 * cosw0;
                    a2 = alpha - 1.0;
                    break;
                case Type.HighPass:
                    b0 = (1.0 + cosw0) * 0.5;
                    b1 = -(cosw0 + 1.0);
                    b2 = (1.0 + cosw0) * 0.5;
                    a0 = 1.0 + alpha;
                    a1 = 2.0 * cosw0;
                    a2 = alpha - 1.0;
                    break;
                case Type.LowShelf:
                    b0 = A * (A + 1.0 - (A - 1.0) * cosw0 + beta * sinw0);
                    b1 = 2 * A * (A - 1.0 - (A + 1.0) * cosw0);
                    b2 = A * (A + 1.0 - (A - 1.0) * cosw0 - beta * sinw0);
                    a0 = A + 1.0 + (A - 1.0) * cosw0 + beta * sinw0;
                    a1 = 2.0 * (A - 1.0 + (A + 1.0) * cosw0);
                    a2 = -(A + 1.0 + (A - 1.0) * cosw0 - beta * sinw0);
                    break;

                case Type.HighShelf:
                    b0 = A * (A + 1.0 + (A - 1.0) * cosw0 + beta * sinw0);
                    b1 = -2.0 * A * (A - 1.0 + (A + 1.0) * cosw0);
                    b2 = A *(A + 1.0 + (A - 1.0) * cosw0 - beta * sinw0);
                    a0 = A + 1.0 - (A - 1.0) * cosw0 + beta * sinw0;
                    a1 = -2.0 * (A - 1.0 - (A + 1.0) * cosw0);
                    a2 = -(A + 1.0 - (A - 1.0) * cosw0 - beta * sinw0);
                    break;
                default:
                    // Reached only for a Type value outside the eight named members, since each of
                    // those has a case.
                    throw new System.ArgumentException();
            }

            return new[] { b0, b1, b2, a0, a1, a2 };
        }
    }
}
