/*
 * Declares a filter that returns its coefficients as an array of doubles.
 */
namespace Filters
{
    internal interface IFilter2
    {
        double[] Coefficients();
    }
}
