#region Using directives

using System;
using ZenveNo.GeneralHardware.HitRem;

#endregion

namespace Correction
{
	/// <summary>
	/// Corrects fft spectra for the display in octave bands
	/// </summary>
	class OctaveCorrection
	{
		private double[] correctionTable;
		private FftCorrectionMethod method;

		/// <summary>
		/// Initializes a new correction using third octave bands
		/// </summary>
		public OctaveCorrection()
		{
			method = FftCorrectionMethod.OneThird;
		}

		/// <summary>
		/// The method of equalizing out the non-linearity of the shown fft curve due to the linear ordering of the samples and the non-linear representation of the frequency bands as octaves
		/// </summary>
		public FftCorrectionMethod GetCorrectionMethod()
		{
			return method;
		}

		/// <summary>
		/// Sets the method of equalizing out the non-linearity of the shown fft curve
		/// </summary>
		/// <param name="value"></param>
		public void SetCorrectionMethod(FftCorrectionMethod value)
		{
			method = value;
		}

		/// <summary>
		/// Builds the spectrum correction data. This should be done only when defining the scale or the correction method has been changed.
		/// The calculated correction data hinges on the realisation that adding the half values of the difference between frequency bands/samples,
		/// on the linear (or logarithmic) magnitude deviation between samples will result in something that after conversion to dBs appear
		/// as a pure 6 dB-per-octave filtered signal given the 2nd criteria that all values are normalized around 0 dB, and have the same reference.
		/// It is perhaps best illustrated using a linear scale where the appearance would look like a straigt horizontal line == 0 dBs
		/// </summary>
		/// <param name="nrSamples"></param>
		public void BuildCorrectionTable( int nrSamples )
		{
			correctionTable = new double[nrSamples];
			/// Define the conversion factors to avoid inifinite dBs at sample 0
			double highFrac, lowFrac;
			/// Which method is in effect
			FftCorrectionMethod method = this.method;
			/// Using a switch form
			switch ( method )
			{
				/// Third octave
				case FftCorrectionMethod.OneThird:
					// 2^(±3/18) is ±1/6 octave, the half-width of a third-octave band.
					highFrac = Math.Pow( 2, 3.0 / 18 );
					lowFrac = Math.Pow( 2, -3.0 / 18 );
					break;

				/// half-octave
				case FftCorrectionMethod.HalfOctave:
					// 2^(±1/4) gives a half-width of 1/4 octave around each bin.
					highFrac = Math.Pow( 2, 1.0 / 4 );
					lowFrac = Math.Pow( 2, -1.0 / 4 );
					break;

				/// 1/12 octave
				case FftCorrectionMethod.OneTwelth:
					highFrac = Math.Pow( 2, 1.0 / 24 );
					lowFrac = Math.Pow( 2, -1.0 / 24 );
					break;

				/// 1/24 octave
				case FftCorrectionMethod.OneTwentyfourth:
					highFrac = Math.Pow( 2, 1.0 / 48 );
					lowFrac = Math.Pow( 2, -1.0 / 48 );
					break;

				/// Linear subtraction
				case FftCorrectionMethod.None:
				default:
					// None leaves correctionTable filled with zeros, or null if it was never
					// built.
					return;
			}
			// Inverse of half the relative bandwidth; for a third octave highFrac - lowFrac ≈
			// 0.2316, so the factor ≈ 8.64.
			double correctionFactor = 2.0 / ( highFrac - lowFrac );
			/// Move on to calcualting dBs
			correctionTable[0] = 0;
			for ( int i = 1; i < nrSamples; ++i )
			{
				// 10*log10(i / factor) grows by about 3 dB per octave, because band energy grows
				// with the bin index; bin 0 stays 0 to avoid log(0).
				correctionTable[i] = 10 * Math.Log10( i / correctionFactor );
			}
		}
		/// <summary>
		/// Apply the spectrum correction curve to the input values
		/// </summary>
		/// <param name="values"></param>
		public void ApplyCorrection( double[] values )
		{
			/// Which method is in effect
			FftCorrectionMethod method = this.method;
			/// Using a switch form
			switch ( method )
			{
				/// Linear subtraction - no correction whatsoever
				case FftCorrectionMethod.None:
					return;
			}

			// Bin 0 is left unchanged; BuildCorrectionTable must have run with at least
			// values.Length entries.
			for ( int i = 1; i < values.Length; ++i )
			{
				values[i] += correctionTable[i];
			}
		}

	}
}
