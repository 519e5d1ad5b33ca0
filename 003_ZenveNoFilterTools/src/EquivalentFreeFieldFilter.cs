/*
 * Cascades three biquad sections and scales the final output by a fixed gain, in both
 * single-sample and in-place block form.
 */
namespace ZenveNo.FilterTools
{
    public class EquivalentFreeFieldFilter : IFilter
    {
        BiquadFilter[] biquads;
        double gain;

        public EquivalentFreeFieldFilter(double[][] coefficients, double gain)
        {
            this.gain = gain;
            // Expects exactly three coefficient sets, each in the BiquadFilter layout, to fill
            // this fixed three-slot array.
            biquads = new BiquadFilter[3];
            for (var i = 0; i < coefficients.Length; i++)
            {
                biquads[i] = new BiquadFilter(coefficients[i]);
            }
        }

        public double SingleSample(double sample)
        {
            double result = sample;
            foreach (var biquad in biquads)
                result = biquad.SingleSample(result);
            return result * gain;
        }

        public void MultipleSamples(double[] samples)
        {
            foreach (var biquad in biquads)
                biquad.MultipleSamples(samples);
            // The gain is applied only after all stages have run; Reset leaves it unchanged.
            for (var i = 0; i < samples.Length; i++)
                samples[i] *= gain;
        }

        public void Reset()
        {
            foreach (var biquad in biquads)
                biquad.Reset();
        }

    }
}
