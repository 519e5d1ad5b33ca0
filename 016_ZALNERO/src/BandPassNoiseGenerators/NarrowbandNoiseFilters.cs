using System;
using ZenveNo.FilterTools;

namespace BandPassNoiseGenerators
{
    /// <summary>
    /// Narrow-band noise filters: two second-order band-pass sections, tuned a twelfth of an
    /// octave below and above the centre frequency, give together a band of about a third of an
    /// octave.
    /// </summary>
    internal static class NarrowbandNoiseFilters
    {
        private const double SamplingFrequency = 44100;

        /// <summary>Q of each section, about a third of an octave between the -3 dB points.</summary>
        private const double SectionQuality = 4.32;

        /// <summary>
        /// Coefficients of section 1 (below the centre) or 2 (above it) in the layout
        /// {1, a1, a2, b0, b1, b2}.
        /// </summary>
        public static double[] BandPass2ndOrderCoeffients(double frequency, int section)
        {
            double sectionFrequency = frequency * Math.Pow(2, (section == 1 ? -1.0 : 1.0) / 12);
            double[] c = BiquadCoeffients.BandPass(SamplingFrequency, sectionFrequency, 0, SectionQuality);
            // BiquadCoeffients gives {b0, b1, b2, a0, a1, a2} with the feedback terms negated.
            return new[] { 1.0, -c[4] / c[3], -c[5] / c[3], c[0] / c[3], c[1] / c[3], c[2] / c[3] };
        }

        /// <summary>
        /// Gain of the white noise fed to both sections, so that the band keeps the power of the
        /// unfiltered noise: the square root of half the sampling frequency over the equivalent
        /// noise bandwidth of the two sections.
        /// </summary>
        public static double BandPass2ndOrderGain(double frequency)
        {
            double[] first = BandPass2ndOrderCoeffients(frequency, 1);
            double[] second = BandPass2ndOrderCoeffients(frequency, 2);
            const int points = 4096;
            double sum = 0;
            for (int i = 0; i < points; i++)
            {
                double w = Math.PI * (i + 0.5) / points;
                sum += PowerResponse(first, w) * PowerResponse(second, w);
            }
            double bandwidth = sum / points * SamplingFrequency / 2;
            return Math.Sqrt(SamplingFrequency / 2 / bandwidth);
        }

        private static double PowerResponse(double[] c, double w)
        {
            double nr = c[3] + c[4] * Math.Cos(w) + c[5] * Math.Cos(2 * w);
            double ni = -c[4] * Math.Sin(w) - c[5] * Math.Sin(2 * w);
            double dr = 1 + c[1] * Math.Cos(w) + c[2] * Math.Cos(2 * w);
            double di = -c[1] * Math.Sin(w) - c[2] * Math.Sin(2 * w);
            return (nr * nr + ni * ni) / (dr * dr + di * di);
        }
    }
}
