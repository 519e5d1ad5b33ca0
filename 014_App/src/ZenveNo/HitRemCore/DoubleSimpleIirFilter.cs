using ZenveNo.FilterTools;

namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Two biquad sections in series followed by a gain: a fourth-order IIR filter.
    /// </summary>
    public class DoubleSimpleIirFilter : IFilter
    {
        private readonly BiquadFilter firstSection;
        private readonly BiquadFilter secondSection;
        private readonly double gain;

        /// <summary>Each section in the layout {1, a1, a2, b0, b1, b2}.</summary>
        public DoubleSimpleIirFilter(double[] firstSection, double[] secondSection, double gain)
        {
            this.firstSection = new BiquadFilter(firstSection);
            this.secondSection = new BiquadFilter(secondSection);
            this.gain = gain;
        }

        public double SingleSample(double sample)
        {
            return secondSection.SingleSample(firstSection.SingleSample(sample)) * gain;
        }

        public void MultipleSamples(double[] samples)
        {
            firstSection.MultipleSamples(samples);
            secondSection.MultipleSamples(samples);
            for (int i = 0; i < samples.Length; i++)
            {
                samples[i] *= gain;
            }
        }

        public void Reset()
        {
            firstSection.Reset();
            secondSection.Reset();
        }
    }
}
