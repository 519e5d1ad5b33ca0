/*
 * Simulates hearing loss by splitting the signal into seven octave bands centred from 125 Hz to 8
 * kHz, weighting each band and summing the results. Each band is a CollectionFilter of cascaded
 * BiquadFilter stages, built in the constructor from the fixed coefficient tables. All bands
 * receive the same input sample in parallel. SetHearingLossLevel turns an attenuation in dB into a
 * linear factor for one band, and SingleSample multiplies each band's output by that factor and
 * the band's fixed weight before adding it to the result.
 */
using System.Collections.Generic;

namespace ZenveNo.FilterTools
{
    /// <summary>
    /// Implementation of High Level Stimuli described in:
    /// https://www.meduniwien.ac.at/hp/fileadmin/cochlea/Software_2014/HLS_IIR_filt_14.pdf
    /// </summary>
    public class HLSFilter : IFilter
    {
        /// <summary>
        /// Maps each exact centre frequency in Hz to its band index 0–6. The same index is used in
        /// hearingLossLevels, logCochleaFilters and logCochleaCoefficients.
        /// </summary>
        Dictionary<int, int> frequenciesDictionary;
        
        /// <summary>
        /// Linear amplitude factor per band; 1.0 means no simulated loss.
        /// </summary>
        double[] hearingLossLevels;

        /// <summary>
        /// Filters used to simulate logarithmic cochlea
        /// </summary>
        IFilter[] logCochleaFilters;

        /// <summary>
        /// Filter coefficients for each of the logarithmic cochlea filters
        /// </summary>
        double[] logCochleaCoefficients = new double[] {
            1.638568808415286E-8,  
            1.337670196637713E-8,
            2.125571388113448E-7,
            3.219575361175462E-6,
            4.629447109402047E-5,
            0.0006068174285289826,
            0.30711914511071390
        };

        /// <summary>
        /// Filters at 125 Hz
        /// </summary>
        double[] hlsF125s1 = {
            1,	-1.958241629715905,	0.9587505536210635,
            1,	2.00000005864467,	1.000000008762884
        };

        /// <summary>
        /// Each table uses the BiquadFilter layout 1, a1, a2, b0, b1, b2. This one is the second of
        /// the two stages cascaded for the 125 Hz band.
        /// </summary>
        double[] hlsF125s2 = {
            1,	-1.982189818946908,	0.9827049667061608,
            1,	1.999999941355333,	0.9999999912371172
        };

        /// <summary>
        /// Filters at 250 Hz
        /// </summary>
        double[] hlsF250s1 = {
            1,	-1.974044575574721,	0.9755936395183255,
            1,	1.999999997032243,	0.9999999914810037
        };
        double[] hlsF250s2 = {
            1,	-1.987788727041504,	0.9888346714139153,
            1,	2.000000002967761,	1.000000008519001
        };
        double[] hlsF250s3 = {
            1,	-1.986786831547695,	0.9890236960799352,
            1,	-2.000073684761654,	1.00007368748049
        };
        double[] hlsF250s4 = {
            1,	-1.989453989435879,	0.9901333663870774,
            1,	-1.999926315238345,	0.999926317948953
        };
        
        /// <summary>
        /// Filters at 500 Hz
        /// </summary>
        double[] hlsF500s1 = {
            1,	-1.949580058641502,	0.9559088746787923,
            1,	1.999999994127754,	0.9999999846358407
        };
        /// <summary>
        /// The 500 Hz stages alternate between numerators near 1, 2, 1 (s1, s3) and near 1, −2, 1
        /// (s2, s4).
        /// </summary>
        double[] hlsF500s2 = {
            1,	-1.96125594659985,	0.9651651773950445,
            1,	-1.999999937026114,	0.9999999308260056
        };
        double[] hlsF500s3 = {
            1,	-1.97022254275543,	0.979016589510536,
            1,	2.000000005872242,	1.000000015364156
        };
        double[] hlsF500s4 = {
            1,	-1.98512544806323,	0.9880030485292564,
            1,	-2.000000062973884,	1.000000069173997
        };

        /// <summary>
        /// Filters at 1 kHz
        /// </summary>
        double[] hlsF1000s1 = {
            1,	-1.888972932554214,	0.9137069241867836,
            1,	1.999999997032243,	0.9999999914810037
        };
        /// <summary>
        /// Stages s1–s4 at 250, 1000 and 4000 Hz have identical last three entries; only a1 and a2
        /// differ between those bands.
        /// </summary>
        double[] hlsF1000s2 = {
            1,	-1.916235740574755,	0.9315954288716051,
            1,	2.000000002967761,	1.000000008519001
        };
        double[] hlsF1000s3 = {
            1,	-1.923791670878073,	0.9585324075750996,
            1,	-2.000073684761654,	1.00007368748049
        };
        double[] hlsF1000s4 = {
            1,	-1.964598985938451,	0.9760327529523727,
            1,	-1.999926315238345,	0.999926317948953
        };
        
        /// <summary>
        /// Filters at 2 kHz
        /// </summary>
        double[] hlsF2000s1	= {
            1,	-1.740300155469151,	0.8347247537206369,
            1,	2.00000001442159,	1.000000002813142
        };
        /// <summary>
        /// The 2000 Hz stages follow the same alternation of numerator signs as 500 Hz, with
        /// slightly different values.
        /// </summary>
        double[] hlsF2000s2	= {
            1,	-1.808056769289763,	0.8672822942685517,
            1,	-2.000000020293727,	1.000000004213745
        };
        double[] hlsF2000s3	= {
            1,	-1.784314224246123,	0.91933184022858,
            1,	1.999999985578411,	0.9999999971868587
        };
        double[] hlsF2000s4	= {
            1,	-1.907361486024633,	0.9524244596490986,
            1,	-1.999999979706272,	0.999999995786254
        };

        /// <summary>
        /// Filters at 4 kHz
        /// </summary>
        double[] hlsF4000s1	= {
            1,	-1.352992748879522,	0.6958742420740267,
            1,	1.999999997032243,	0.9999999914810037
        };
        double[] hlsF4000s2	= {
            1,	-1.528611667253277,	0.7478810308292722,
            1,	2.000000002967761,	1.000000008519001
        };
        double[] hlsF4000s3	= {
            1,	-1.346414566188402,	0.8492340156218616,
            1,	-2.000073684761654,	1.00007368748049
        };
        double[] hlsF4000s4	= {
            1,	-1.731439299937356,	0.9053975725676856,
            1,	-1.999926315238345,	0.999926317948953
        };

        /// <summary>
        /// Filters at 8 kHz
        /// </summary>
        double[] hlsF8000s1	= {
            1,	-.7569267870791131,	0.1725989182949718,
            1,	-2.000000058644388,	1.000000008762602
        };
        /// <summary>
        /// Like 125 Hz, the 8 kHz band has only two stages; the other five bands use four.
        /// </summary>
        double[] hlsF8000s2	= {
            1,	-.9990324855327628,	0.5476588117561465,
            1,	-1.999999941355614,	0.9999999912373987
        };

        /// <summary>
        /// Creates a High Level Stimuli filter
        /// </summary>
        public HLSFilter()
        {
            // All three per-band arrays have seven entries, matching the length of
            // logCochleaCoefficients, which drives the loop in SingleSample.
            logCochleaFilters = new IFilter[7];
            hearingLossLevels = new double[7];
            frequenciesDictionary = new Dictionary<int, int>();
            for (int i = 0; i < 7; i++)
            {
                // Keys are 125·2^i, which is exact in double arithmetic, so the cast yields 125,
                // 250, 500, 1000, 2000, 4000 and 8000; for example, i = 3 maps 1000 to index 3.
                this.frequenciesDictionary[(int)(125.0 * System.Math.Pow(2.0, (double)i))] = i;
                hearingLossLevels[i] = 1.0;
            }

            // Each band gets its own BiquadFilter instances, so band states never mix, even where
            // tables share values.
            logCochleaFilters[0] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF125s1), new BiquadFilter(hlsF125s2) });
            logCochleaFilters[1] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF250s1), new BiquadFilter(hlsF250s2), new BiquadFilter(hlsF250s3), new BiquadFilter(hlsF250s4) });
            logCochleaFilters[2] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF500s1), new BiquadFilter(hlsF500s2), new BiquadFilter(hlsF500s3), new BiquadFilter(hlsF500s4) });
            logCochleaFilters[3] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF1000s1), new BiquadFilter(hlsF1000s2), new BiquadFilter(hlsF1000s3), new BiquadFilter(hlsF1000s4) });
            logCochleaFilters[4] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF2000s1), new BiquadFilter(hlsF2000s2), new BiquadFilter(hlsF2000s3), new BiquadFilter(hlsF2000s4) });
            logCochleaFilters[5] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF4000s1), new BiquadFilter(hlsF4000s2), new BiquadFilter(hlsF4000s3), new BiquadFilter(hlsF4000s4) });
            logCochleaFilters[6] = new CollectionFilter(new IFilter[] { new BiquadFilter(hlsF8000s1), new BiquadFilter(hlsF8000s2) });
        }
        
        /// <summary>
        /// Sets the simulated hearing loss level
        /// </summary>
        /// <param name="frequency">Frequency [Hz]</param>
        /// <param name="level">Hearing loss level [dB]</param>
        public void SetHearingLossLevel(int frequency, double level)
        {
            if (frequenciesDictionary.ContainsKey(frequency))
            {
                // Converts dB of loss into the linear factor 10^(−level/20): 20 dB gives 0.1, 6 dB
                // about 0.501, 0 dB restores 1, and a negative level amplifies the band.
                hearingLossLevels[frequenciesDictionary[frequency]] = System.Math.Pow(10.0, -level / 20.0);
            }
            else
            {
                // Only the seven keys are accepted; a nearby frequency such as 1024 throws rather
                // than being mapped to the closest band.
                throw new System.ArgumentException("Frequency must be exact center of octavefiltering (125, 250, 500, 1000, 2000, 4000 or 8000Hz");
            }
        }
        
        /// <summary>
        /// Filter single sample
        /// </summary>
        /// <param name="sample">Value of a sample</param>
        /// <returns>Filtered sample</returns>
        public double SingleSample(double sample)
        {
            // Every band filters the same original sample, and the band outputs are summed rather
            // than chained.
            double result = 0;
            var length = logCochleaCoefficients.Length;
            for (var i = 0; i < length; i++)
            {
                // The fixed weights range from about 1.6e-8 for the 125 Hz band to about 0.307 for
                // 8 kHz. Each band's output is multiplied by its weight and by its current loss
                // factor.
                result += logCochleaFilters[i].SingleSample(sample) * logCochleaCoefficients[i] * hearingLossLevels[i];
            }
            return result;
        }
                
        /// <summary>
        /// Filter an array of samples
        /// </summary>
        /// <param name="samples">Values of samples</param>
        public void MultipleSamples(double[] samples)
        {
            // Each element goes through SingleSample rather than the bands' in-place
            // MultipleSamples. Writing one band's output into the shared array would feed that
            // output to the next band instead of the original input.
            for (var i = 0; i < samples.Length; i++)
                samples[i] = SingleSample(samples[i]);
        }

        /// <summary>
        /// Reset the internal state of the filter
        /// </summary>
        public void Reset()
        {
            // Clears filter state only; hearing loss levels set earlier are kept.
            foreach (IFilter b in logCochleaFilters)
                b.Reset();
        }

    }
}
