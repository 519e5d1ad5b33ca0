/*
 * Makes narrow-band noise by scaling white noise with a frequency-dependent gain and passing it
 * through two second-order band-pass biquads in series. Setting Frequency builds both filters and
 * the gain together, so it must happen before the first Generate call. Both members lock the
 * instance, so a buffer is never filtered with a half-updated set.
 */
using ZenveNo.FilterTools;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace BandPassNoiseGenerators
{
    class BandPassNoiseGenerator : SignalGenerator
    {
        private IFilter bandpass1Filter;
        private IFilter bandpass2Filter;
        private double gain;

        public override int Frequency
        {
            set
            {
                lock (this)
                {
                    var coefficientsBp1 = NarrowbandNoiseFilters.BandPass2ndOrderCoeffients(value, 1);
                    var coefficientsBp2 = NarrowbandNoiseFilters.BandPass2ndOrderCoeffients(value, 2);
                    bandpass1Filter = new BiquadFilter(coefficientsBp1);
                    bandpass2Filter = new BiquadFilter(coefficientsBp2);
                    gain = NarrowbandNoiseFilters.BandPass2ndOrderGain(value);
                }
            }
        }

        public override double[] Generate()
        {
            lock (this)
            {
                var buffer = GenerateWhiteNoise(gain);
                bandpass1Filter.MultipleSamples(buffer);
                bandpass2Filter.MultipleSamples(buffer);

                return buffer;
            }
        }
    }
}
