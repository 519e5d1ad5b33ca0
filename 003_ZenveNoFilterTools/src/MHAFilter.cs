/*
 * Applies one of five fixed audiometer filters, selected by a
 * HardwareControl.Audiometer.FilterType value, followed by a constant output gain. Assigning
 * FilterType, which the constructor also does, checks the value against the accepted set. It then
 * builds a fresh BiquadFilter or two-stage CollectionFilter from the coefficient tables and
 * selects the matching gain. SingleSample, MultipleSamples and Reset all forward to that filter.
 */
namespace ZenveNo.FilterTools
{
    public class MHAFilter : IFilter
    {
        HardwareControl.Audiometer.FilterType filterType;

        /// <summary>
        /// Accepted filter types: ComodulationMasking, Contralateral, IpsilateralWithNBN, HighFreqFF and FreeField
        /// </summary>
        public static readonly int AcseptedTypes = (int)HardwareControl.Audiometer.FilterType.ComodulationMasking |
            (int)HardwareControl.Audiometer.FilterType.Contralateral | (int)HardwareControl.Audiometer.FilterType.IpsilateralWithNBN |
            (int)HardwareControl.Audiometer.FilterType.HighFreqFF | (int)HardwareControl.Audiometer.FilterType.FreeField;
        
        /// <summary>
        /// Rebuilt on every FilterType assignment, so switching types starts from zeroed state.
        /// </summary>
        IFilter filter;
        double filterGain;

        /// <summary>
        /// Tables use the BiquadFilter layout 1, a1, a2, b0, b1, b2, and this one is first order.
        /// For an impulse, y goes 1 then −0.13321, which after gain313 becomes 0.93339 then about
        /// −0.1243.
        /// </summary>
        double[] a313_CMR_BiQuad = { 1,		-0.86679,	0,             1,		-1,		0 };
        double gain313 = 0.93339;

        double[] a314_Contralateral_BiQuad = { 1,		-1.799100,	0.8175100,     1,		-2,		1 };
        double gain314 = 0.904150;

        /// <summary>
        /// Holds the same values as the ComodulationMasking table, used here as the first of two
        /// stages.
        /// </summary>
        double[] a320_IpsilateralWithNBN_BiQuad = { 1,		-0.86679,	0,             1,		-1,		0 };
        double[] a321_IpsilateralWithNBN_BiQuad = { 1,		-1.84850,	0.8674200,      1,		-2,		0.99999 };
        double gain320 = 0.86710;

        double[] a549_FreeField_BiQuad = { 1,		-1.750100,  0.76805,       1,	   -2,		1 };
        double[] a550_FreeField_BiQuad = { 1,		-1.877700,  0.89692,       1,	   -2,		1 };
        /// <summary>
        /// Each gain is applied once, after all stages of its filter have run.
        /// </summary>
        double gain549 = 0.8299925814131704;

        double[] a553_HighFreqFF_biquad = { 1, -1.6011,  0.66837, 1, -2, 1 };
        double[] a554_HighFreqFF_biquad = { 1, -1.7991,  0.81751, 1, -2, 1 };
        double gain553 = 0.73902267;

        public MHAFilter(HardwareControl.Audiometer.FilterType filterType)
        {
            this.FilterType = filterType;
        }

        public HardwareControl.Audiometer.FilterType FilterType
        {
            get
            {
                return filterType;
            }
            set
            {
                // A value passes if it shares at least one bit with AcseptedTypes.
                if (((int)value & AcseptedTypes) == 0)
                    throw new System.ArgumentException("FilterType not accepted. Accepted types are ComodulationMasking, LateralTransfer and FreeField");

                filterType = value;

                // A case is chosen only when the masked value equals one of the five named types;
                // any other masked value leaves filter and filterGain as they were.
                switch (filterType & (HardwareControl.Audiometer.FilterType)AcseptedTypes)
                {
                    case HardwareControl.Audiometer.FilterType.HighFreqFF:
                        filter = new CollectionFilter(new IFilter[] { new BiquadFilter(a553_HighFreqFF_biquad), new BiquadFilter(a554_HighFreqFF_biquad) });
                        filterGain = gain553;
                        break;
                    case HardwareControl.Audiometer.FilterType.ComodulationMasking:
                        filter = new BiquadFilter(a313_CMR_BiQuad);
                        filterGain = gain313;
                        break;
                    case HardwareControl.Audiometer.FilterType.Contralateral:
                        filter = new BiquadFilter(a314_Contralateral_BiQuad);
                        filterGain = gain314;
                        break;
                    case HardwareControl.Audiometer.FilterType.IpsilateralWithNBN:
                        filter = new CollectionFilter(new IFilter[] { new BiquadFilter(a320_IpsilateralWithNBN_BiQuad), new BiquadFilter(a321_IpsilateralWithNBN_BiQuad) });
                        filterGain = gain320;
                        break;
                    case HardwareControl.Audiometer.FilterType.FreeField:
                        filter = new CollectionFilter(new IFilter[] { new BiquadFilter(a549_FreeField_BiQuad), new BiquadFilter(a550_FreeField_BiQuad) });
                        filterGain = gain549;
                        break;
                }
            }
        }

        public double SingleSample(double sample)
        {
            return filter.SingleSample(sample) * filterGain;
        }

        public void MultipleSamples(double[] samples)
        {
            // Filters the array in place first, then applies the gain to every element, in the
            // same order as SingleSample.
            filter.MultipleSamples(samples);
            for (var i = 0; i < samples.Length; i++)
                samples[i] *= filterGain;
        }

        public void Reset()
        {
            filter.Reset();
        }
    }
}
