/*
 * Runs one second-order IIR section sample by sample in Direct Form II. It keeps two delayed
 * intermediate values between calls, so a signal can be fed in pieces. SingleSample and
 * MultipleSamples share that state, and Reset clears it.
 */
namespace ZenveNo.FilterTools
{
    public class BiquadFilter : FilterBase
    {
        private readonly double a1;
        private readonly double a2;
        private readonly double b0;
        private readonly double b1;
        private readonly double b2;

        private double lastLastIn;
        private double lastIn;

        /// <summary>
        /// Expects the layout 1, a1, a2, b0, b1, b2. The leading 1 is checked with exact equality,
        /// so a value such as 0.9999999 is rejected.
        /// </summary>
        public BiquadFilter(params double[] coefficients)
        {
            if (coefficients == null)
                throw new System.ArgumentNullException("coefficients");

            if (coefficients.Length != 6)
                throw new System.ArgumentException("Biquad coefficients wrong length. Must be 6");

            if (coefficients[0] != 1.0)
                throw new System.ArgumentException("Biquad coefficients wrong format. First coefficient must be 1");

            this.a1 = coefficients[1];
            this.a2 = coefficients[2];
            this.b0 = coefficients[3];
            this.b1 = coefficients[4];
            this.b2 = coefficients[5];
        }

        public override double SingleSample(double sample)
        {
            // filteredIn is the feedback stage x − a1·w1 − a2·w2, and it is this value, not the
            // raw input, that is stored as state. With coefficients 1, −0.5, 0, 1, 0, 0, inputs 1
            // then 0 give outputs 1 then 0.5.
            var filteredIn = sample - lastIn * a1 - lastLastIn * a2;
            var result = filteredIn * b0 + lastIn * b1 + lastLastIn * b2;
            // The shift must happen before lastIn is overwritten, or the older value is lost.
            lastLastIn = lastIn;
            lastIn = filteredIn;

            return result;
        }

        public override void MultipleSamples(double[] samples)
        {
            // A null array is ignored. Otherwise each sample is replaced in place using the same
            // arithmetic and state as SingleSample.
            if (samples == null)
                return;

            for (var i = 0; i < samples.Length; i++)
            {
                var filteredIn = samples[i] - lastIn * a1 - lastLastIn * a2;
                samples[i] = filteredIn * b0 + lastIn * b1 + lastLastIn * b2;
                lastLastIn = lastIn;
                lastIn = filteredIn;
            }
        }

        public override void Reset()
        {
            // Only the delay state is cleared; the readonly coefficients stay as constructed.
            lastIn = 0.0;
            lastLastIn = 0.0;
        }
    }
}
