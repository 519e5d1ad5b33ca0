/*
 * Builds window weights for spectral analysis; only the rectangular and four-term Blackman-Harris
 * shapes are produced, and any other kind throws.
 */
#region Using directives

using System;

#endregion

namespace Windowing
{
	class WindowGenerator
	{
		/// <summary>
		/// The kinds of window functions.
		/// </summary>
		public enum WindowKind
		{
			/// <summary>Rectangular window</summary>
			Rectangular = 0,
			/// <summary>Triangular window</summary>
			Triangular = 1,
			/// <summary>Hann window</summary>
			Hann = 3,
			/// <summary>Hamming window</summary>
			Hamming = 4,
			/// <summary>Blackman window</summary>
			Blackman = 5,
			/// <summary>Blackman-Harris window</summary>
			BlackmanHarris = 6,
			/// <summary>Flat top window</summary>
			FlatTop = 7
		}

		public static double[] CreateWindow( int nSamples, WindowKind window )
		{
			double[] res = new double[nSamples];

			switch ( window )
			{
				// All weights are 1, leaving the samples unchanged.
				case WindowKind.Rectangular:
					for ( int i = 0; i < nSamples; ++i )
						res[i] = 1;

					return res;

				case WindowKind.BlackmanHarris:
					{
						double a0 = 0.35875;
						double a1 = 0.48829;
						double a2 = 0.14128;
						double a3 = 0.01168;
						// Dividing by nSamples - 1 makes the window symmetric: at i = 0 the sum is
						// 0.35875 - 0.48829 + 0.14128 - 0.01168 = 0.00006, and at the midpoint the
						// cosines are -1, 1 and -1, giving 1.0.
						double fac1 = (2 * Math.PI) / (nSamples - 1);
						double fac2 = fac1 * 2;
						double fac3 = fac1 * 3;

						for ( int i = 0; i < nSamples; ++i )
						{
							res[i] = a0 - a1 * Math.Cos( fac1 * i ) + a2 * Math.Cos( fac2 * i ) - a3 * Math.Cos( fac3 * i );
						}

						return res;
					}

				case WindowKind.Triangular:
				case WindowKind.Hann:
				case WindowKind.Hamming:
				case WindowKind.Blackman:
				case WindowKind.FlatTop:
				default:
					// Triangular, Hann, Hamming, Blackman and FlatTop also end up here.
					throw new NotSupportedException("The type " + window + " is not supported yet");
			}
		}
	}
}
