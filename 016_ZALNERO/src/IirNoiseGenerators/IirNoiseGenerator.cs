/*
 * Produces low-pass noise by scaling white noise with a fixed small gain and running it through
 * one biquad. The biquad is built once in the constructor from a fixed six-coefficient array, and
 * the same filter object is reused for every buffer.
 */
using ZenveNo;
using ZenveNo.FilterTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace IirNoiseGenerators
{
    class IirNoiseGenerator : SignalGenerator
    {
        private readonly IFilter lowPassFilter;
        private readonly double gain = 0.006548252224059094;

        public IirNoiseGenerator()
        {
            lowPassFilter = new BiquadFilter(new double[] { 1, -1.799096409484668, 0.8175124033847581,
                                                             1, 2, 1 });
        }

        public override double[] Generate()
        {
            var buffer = GenerateWhiteNoise(gain);

            lowPassFilter.MultipleSamples(buffer);

            return buffer;
        }
    }
}
