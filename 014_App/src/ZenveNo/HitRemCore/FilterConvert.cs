namespace ZenveNo.HitRemCore
{
    /// <summary>
    /// Converts a second-order section from the DSP's format to the biquad layout
    /// {1, a1, a2, b0, b1, b2} of ZenveNo.FilterTools.BiquadFilter.
    /// </summary>
    public static class FilterConvert
    {
        /// <summary>
        /// The DSP keeps the feedback terms negated (-a2, -a1) and a symmetric numerator, so b2
        /// equals b0.
        /// </summary>
        public static double[] ConvertFromDspFormat(double negatedA2, double negatedA1, double b0, double b1)
        {
            return new[] { 1.0, -negatedA1, -negatedA2, b0, b1, b0 };
        }
    }
}
