namespace ZenveNo.FilterTools
{
    /// <summary>
    /// A sample filter: one sample at a time or a buffer in place, with state kept between calls.
    /// </summary>
    public interface IFilter
    {
        double SingleSample(double sample);

        void MultipleSamples(double[] samples);

        void Reset();
    }
}
