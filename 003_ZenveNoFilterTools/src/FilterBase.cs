namespace ZenveNo.FilterTools
{
    /// <summary>
    /// Base of the filters that keep their own delay line.
    /// </summary>
    public abstract class FilterBase : IFilter
    {
        public abstract double SingleSample(double sample);

        public abstract void MultipleSamples(double[] samples);

        public abstract void Reset();
    }
}
