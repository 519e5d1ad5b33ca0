/*
 * Replaces each point with a triangle-weighted average of its neighbours over a band that widens
 * in proportion to the index.
 */
#region Using directives

using System;

#endregion

namespace ZenveNo.HitRemCore
{
	/// <summary>
	/// Contains utility methods for the calibration.
	/// </summary>
	public static class Smoothing
	{
		/// <summary>
		/// Smooths a response curve using 1/24 octave smoothing.
		/// </summary>
		/// <param name="rawCurve">The raw curve.</param>
		/// <returns></returns>
		public static double[] SmoothFftOctave(double[] rawCurve)
		{
			const double oneTwelfthOctave = 1.0 / 12.0;

			double lowFrac = 1 - 0.5 * oneTwelfthOctave;

			int length = rawCurve.Length;

			double[] result = new double[length];

			for (int i = 0; i < length; ++i)
			{
				result[i] = rawCurve[i];
				double div = 1;

				// For i = 100 the bounds are 95 and 105, while i = 10 gives 9 and 11, which is
				// widened to 5 and 13.
				int min = Convert.ToInt32(i * lowFrac) - 1;
				int max = Convert.ToInt32(i / lowFrac) + 1;

				if ( max - min < 8 )
				{
					min -= 4;
					max = min + 8;
				}

				if ( min < 0 )
					min = 0;

				// Points above half the length get no upper-side neighbours, because max drops
				// below i.
				if ( max > rawCurve.Length / 2 )
					max = rawCurve.Length / 2;

				// The weights fall linearly to zero at min and max, so i = 100 uses 0, 0.2, 0.4,
				// 0.6 and 0.8 on each side, and div totals 5.
				for ( int j = min; j < i; j++ )
				{
					double frac = i - j;
					frac /= i - min;
					frac = 1 - frac;
					result[i] += frac * rawCurve[j];
					div += frac;
				}

				for ( int j = max; j > i; j-- )
				{
					double frac = j - i;
					frac /= max - i;
					frac = 1 - frac;
					result[i] += frac * rawCurve[j];
					div += frac;
				}

				result[i] /= div;
			}

			return result;
		}
	}
}
