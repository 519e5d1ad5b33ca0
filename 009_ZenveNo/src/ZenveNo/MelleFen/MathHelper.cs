using System;

namespace ZenveNo.MelleFen
{
    internal static class MathHelper
    {
        /// <summary>
        /// Clamps value into the range between the two bounds, in either order.
        /// </summary>
        internal static double Clamp(double value, double bound1, double bound2)
        {
            double low = Math.Min(bound1, bound2);
            double high = Math.Max(bound1, bound2);
            return Math.Max(low, Math.Min(high, value));
        }
    }
}
