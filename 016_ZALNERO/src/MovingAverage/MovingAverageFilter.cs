/*
 * Keeps the mean of the last N samples with one ring-buffer step per update, adding the new
 * sample's share and removing the share of the sample it overwrites.
 */
namespace MovingAverage
{
    internal class MovingAverageFilter
    {
        private readonly int _samples;
        private readonly double _invSamples;
        private readonly double[] _prevSample;
        private int _idx;
        private double _avg;

        public MovingAverageFilter(int samples)
        {
            this._samples = samples;
            this._prevSample = new double[samples];
            this._invSamples = 1.0 / samples;
            this._idx = 0;
        }

        public double Update(double sample)
        {
            // The buffer starts at zero, so early averages count missing samples as zero. For
            // example, with N = 4, a first sample of 8 gives 2.
            this._avg += this._invSamples * (sample - this._prevSample[this._idx]);
            this._prevSample[this._idx] = sample;
            this._idx = (this._idx + 1) % this._samples;
            return this._avg;
        }
    }
}
