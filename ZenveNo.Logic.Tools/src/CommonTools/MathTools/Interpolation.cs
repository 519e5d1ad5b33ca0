using System;
using System.Collections.Generic;

namespace ZenveNo.CommonTools.MathTools
{
    /// <summary>
    /// Interpolates y over ascending x points: method 1 is linear, 3 is monotonic cubic
    /// (Fritsch-Carlson); outside the points the first or last y is returned.
    /// </summary>
    public class Interpolation
    {
        private readonly double[] xs;
        private readonly double[] ys;
        private readonly int method;
        private double[] slopes;

        /// <summary>Count points to be set with SetValue.</summary>
        public Interpolation(int count, int method)
        {
            xs = new double[count];
            ys = new double[count];
            this.method = method;
        }

        /// <summary>
        /// x and y must have the same count. A longer y throws in CopyTo, and a shorter one leaves
        /// trailing zeros.
        /// </summary>
        public Interpolation(IList<double> x, IList<double> y, int method)
            : this(x.Count, method)
        {
            x.CopyTo(xs, 0);
            y.CopyTo(ys, 0);
        }

        /// <summary>Points at x = i * step.</summary>
        public Interpolation(double step, IList<double> y, int method)
            : this(y.Count, method)
        {
            // Example: a step of 125 with three values gives x = 0, 125 and 250.
            for (int i = 0; i < xs.Length; i++)
                xs[i] = i * step;
            y.CopyTo(ys, 0);
        }

        public void SetValue(int index, double x, double y)
        {
            xs[index] = x;
            ys[index] = y;
            // The cached slopes depend on every point, so any change drops them.
            slopes = null;
        }

        public void SetValues(IList<double> y)
        {
            // Copies only as many values as both lists hold; the x points stay unchanged.
            for (int i = 0; i < ys.Length && i < y.Count; i++)
                ys[i] = y[i];
            slopes = null;
        }

        public double this[double x]
        {
            get
            {
                int n = xs.Length;
                // With no points the result is NaN.
                if (n == 0)
                    return double.NaN;
                // Clamped: outside the range the end values are returned, never extrapolated.
                if (n == 1 || x <= xs[0])
                    return ys[0];
                if (x >= xs[n - 1])
                    return ys[n - 1];
                // BinarySearch requires xs in ascending order. ~i is the first index whose x is
                // greater than the target, and the clamps above keep it within 1..n-1.
                int i = Array.BinarySearch(xs, x);
                if (i >= 0)
                    return ys[i];
                int hi = ~i;
                int lo = hi - 1;
                double h = xs[hi] - xs[lo];
                // Example: xs of 1 and 3 with x = 2 give t = 0.5; linear interpolation with ys of
                // 10 and 20 then gives 15.
                double t = (x - xs[lo]) / h;
                // Any method other than 3 falls back to linear interpolation.
                if (method != 3)
                    return ys[lo] + t * (ys[hi] - ys[lo]);
                // Slopes are computed once and reused until a point changes.
                if (slopes == null)
                    slopes = MonotonicSlopes();
                double t2 = t * t;
                double t3 = t2 * t;
                // The cubic Hermite basis in t, with end slopes scaled by h. At t = 0 and t = 1 it
                // returns exactly ys[lo] and ys[hi].
                return (2 * t3 - 3 * t2 + 1) * ys[lo] + (t3 - 2 * t2 + t) * h * slopes[lo]
                       + (-2 * t3 + 3 * t2) * ys[hi] + (t3 - t2) * h * slopes[hi];
            }
        }

        private double[] MonotonicSlopes()
        {
            int n = xs.Length;
            // Only called with at least two points, because the indexer returns earlier for fewer.
            double[] delta = new double[n - 1];
            for (int i = 0; i < n - 1; i++)
                delta[i] = (ys[i + 1] - ys[i]) / (xs[i + 1] - xs[i]);
            double[] m = new double[n];
            // Each end slope takes the secant of its adjacent segment.
            m[0] = delta[0];
            m[n - 1] = delta[n - 2];
            for (int i = 1; i < n - 1; i++)
                m[i] = delta[i - 1] * delta[i] <= 0 ? 0 : (delta[i - 1] + delta[i]) / 2;
            for (int i = 0; i < n - 1; i++)
            {
                // On a flat segment both ends get slope 0, so the curve stays flat there.
                if (delta[i] == 0)
                {
                    m[i] = 0;
                    m[i + 1] = 0;
                    continue;
                }
                double a = m[i] / delta[i];
                double b = m[i + 1] / delta[i];
                double s = a * a + b * b;
                // If the slope pair lies outside the circle of radius 3, it is scaled back onto
                // the circle to keep the segment monotonic. Example: a = b = 3 gives s = 18 and
                // tau ≈ 0.707, so both slopes become about 2.12 times delta.
                if (s > 9)
                {
                    double tau = 3 / Math.Sqrt(s);
                    m[i] = tau * a * delta[i];
                    m[i + 1] = tau * b * delta[i];
                }
            }
            return m;
        }
    }
}
