using ZenveNo.FilterTools;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Band-pass filters that isolate one measuring frequency: two second-order band-pass sections
    /// in series, each with 0 dB gain at the centre frequency.
    /// </summary>
    public static class NarrowbandMeasurementFilters
    {
        /// <summary>Q of each section; about 1/12 octave between the -3 dB points.</summary>
        private const double SectionQuality = 17.3;

        static NarrowbandMeasurementFilters()
        {
            SamplingFrequency = 44100;
        }

        public static double SamplingFrequency { get; set; }

        public static DoubleSimpleIirFilter CreateFilter(double frequency)
        {
            var section = ToBiquadLayout(BiquadCoeffients.BandPass(SamplingFrequency, frequency, 0, SectionQuality));
            return new DoubleSimpleIirFilter(section, section, 1.0);
        }

        /// <summary>
        /// {b0, b1, b2, a0, a1, a2} with the feedback terms negated, as BiquadCoeffients gives them,
        /// to the normalised layout {1, a1, a2, b0, b1, b2}.
        /// </summary>
        private static double[] ToBiquadLayout(double[] c)
        {
            return new[] { 1.0, -c[4] / c[3], -c[5] / c[3], c[0] / c[3], c[1] / c[3], c[2] / c[3] };
        }
    }
}
