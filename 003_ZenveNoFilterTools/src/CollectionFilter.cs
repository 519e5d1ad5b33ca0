/*
 * Chains filters in series, feeding each one's output into the next in array order. The array can
 * be given once or grown with AddFilter. A null array behaves as an empty chain that returns
 * samples unchanged, and every operation skips null entries.
 */
using System;
namespace ZenveNo.FilterTools
{
    public class CollectionFilter : IFilter
    {
        IFilter[] filters;

        public CollectionFilter(IFilter[] filters)
        {
            // Stores the caller's array reference, so later changes to its elements change the
            // chain.
            this.filters = filters;
        }

        public CollectionFilter()
        {
        }

        public void AddFilter(IFilter filter)
        {
            if (filters == null)
            {
                filters = new IFilter[1];
                filters[0] = filter;
            }
            else
            {
                // Each add allocates an array one element larger and copies the old one into it,
                // so building n filters this way costs about n²/2 element copies. A null filter is
                // stored and included in Count.
                var oldFilters = filters;
                filters = new IFilter[oldFilters.Length + 1];
                oldFilters.CopyTo(filters, 0);
                filters[oldFilters.Length] = filter;
            }
        }

        public int Count
        {
            get
            {
                if (filters == null)
                    return 0;
                else
                    return filters.Length;
            }
        }

        public double SingleSample(double sample)
        {
            double result = sample;
            foreach (var filter in filters ?? new IFilter[0])
            {
                if (filter != null)
                    result = filter.SingleSample(result);
            }
            return result;
        }

        public void MultipleSamples(double[] samples)
        {
            // Each filter rewrites the whole shared array before the next one runs, so every stage
            // works on the previous stage's complete output while keeping its own state.
            foreach (var filter in filters ?? new IFilter[0])
            {
                if (filter != null)
                    filter.MultipleSamples(samples);
            }
        }

        public void Reset()
        {
            foreach (var filter in filters ?? new IFilter[0])
            {
                if (filter != null)
                    filter.Reset();
            }
        }
    }
}
