/*
 * Turns blocks of audio samples into a narrowband level at one test frequency. ChangeFrequency
 * picks the correction index and sizes a moving average from AverageCycles, AverageTime and the
 * warble period. It also builds the band filter and, through Reset, arms an ignore window equal to
 * the hardware's total delay. ComputeAverage filters each block, squares and corrects the samples
 * and smooths them into a level; while the ignore window lasts it returns -200 with zeroed output.
 * IsReady tells whether the last block fell outside that window. ChangeFrequency, Reset and
 * ComputeAverage share one lock on the instance.
 */
using System;
using System.Runtime.CompilerServices;

using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.FilterTools;
using ZenveNo.HitRemCore;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

using Averaging;
using MeasurementControls;
using MovingAverage;
using Tones;

namespace App.Measurement.Filtering
{
	/// <summary>
	/// Represents the narrowband measurement filter.
	/// </summary>
	internal class NarrowbandLevelMeter : IAverager, IToneGenerator
	{
		// Internal fields.
		private readonly HardwareControl HardCont;

		/// <summary>
		/// Index into the correction curve for the current frequency; -1 until ChangeFrequency runs
		/// with a nonzero frequency.
		/// </summary>
		private int StopIndex = -1;

		private int CurrentFrequency;
		private int MinimumSamples;
		/// <summary>
		/// Samples still to discard after a reset; volatile because Accumulate changes it without
		/// taking the lock.
		/// </summary>
		private volatile int IgnoreSamples;

		private DoubleSimpleIirFilter Filter;
		private MovingAverageFilter NoiseAverage;

		/// <summary>
		/// True only after a block was measured outside the ignore window; IsReady returns it.
		/// </summary>
		private bool ResultsAreVoid;

		private int WarbleSamples;
		private int AverageTimeValue;
		private int AverageCyclesValue;

		private CorrectionCurve IndividualCorrectionCurve;

		private static readonly OctaveFrequencies OctaveFreqs;

		#region Constructors

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="NewHardCont">HardCont object this object reads the filter delay from.</param>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public NarrowbandLevelMeter( HardwareControl NewHardCont )
		{
			HardCont = NewHardCont;
			// Static setting shared by every filter the factory creates, set before
			// ChangeFrequency builds one.
			NarrowbandMeasurementFilters.SamplingFrequency = 44100d;
		}

		#endregion

		#region Filter overrides

		#region AverageMethod

		public int AverageTime
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return AverageTimeValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				AverageTimeValue = value;
			}
		}
		public int AverageCycles
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return AverageCyclesValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				AverageCyclesValue = value;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public int CycleCount()
		{
			// Averaging length in samples from the last ChangeFrequency that set up averaging;
			// zero before that.
			return Convert.ToInt32( MinimumSamples );
		}

		#endregion

		#region WarbleFrequency

		public double WarbleFrequency
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				if ( value == 0 ) WarbleSamples = 0;
				else
				{
					// Samples per warble period at 44.1 kHz: 8 Hz gives 5512.5, which
					// Convert.ToInt32 rounds to the even 5512.
					WarbleSamples = Convert.ToInt32( 44100d / value );
				}
			}
		}

		#endregion

		#region CorrectionCurve

		[MethodImpl( MethodImplOptions.NoInlining )]
		public CorrectionCurve GetCorrectionCurve()
		{
			return IndividualCorrectionCurve;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Correction( CorrectionCurve Curve )
		{
			IndividualCorrectionCurve = Curve;
		}

		#endregion

		[MethodImpl( MethodImplOptions.NoInlining )]
		public double ComputeAverage( double[] Input )
		{
			// Critical-section start
			lock ( this )
			{
				// No averager exists before averaging is set up or after ChangeFrequency(0), so
				// the call fails instead of measuring.
				if ( NoiseAverage == null )
				{
					throw new ArgumentException();
				}

				double LastValue = 0;
				Filter.MultipleSamples( Input );
				// One correction factor per call, taken at the frequency's index and applied to
				// power, that is, to squared samples.
				double GainCompensation = IndividualCorrectionCurve.ScaledValues[ StopIndex ];
				for ( int i = 0; i < Input.Length; ++i )
				{
					double OutVal = Input[ i ];
					// Each output sample is the running mean of corrected power, so the block's
					// last value is the newest average.
					Input[ i ] = LastValue = NoiseAverage.Update( OutVal * OutVal * GainCompensation );
				}

				if ( IgnoreSamples > 0 )
				{
					// Counts down one 1024-sample block per call; the count may go negative, which
					// the > 0 test treats as finished.
					IgnoreSamples -= 1024;

					for ( int i = 0; i < Input.Length; ++i )
					{
						Input[ i ] = 0;
					}

					ResultsAreVoid = false;
					return -200;
				}
				else
				{
					ResultsAreVoid = true;
					return MeasurementFactory.PowerToLevel( LastValue );
				}
			}
			// Critical-section end
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Accumulate()
		{
			// Lets the caller use up the ignore window without measuring; the count is clamped at
			// zero.
			if ( IgnoreSamples > 0 ) IgnoreSamples -= 1024;
			if ( IgnoreSamples < 0 ) IgnoreSamples = 0;
		}

		/// <summary>
		/// Resets the averaging filter so that the samples within the hardware delay are ignored again.
		/// </summary>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Reset()
		{
			// Critical-section start
			lock ( this )
			{
				IgnoreSamples = HardCont.GetTotalDelay();
			}
			// Critical-section end
		}

		#region ResultsAreVoid

		[MethodImpl( MethodImplOptions.NoInlining )]
		public bool IsReady()
		{
			return ResultsAreVoid;
		}

		#endregion

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void ChangeFrequency( int Frequency )
		{
			// Critical-section start
			lock ( this )
			{
				CurrentFrequency = Frequency;
				if ( Frequency == 0 )
				{
					NoiseAverage = null;
					Filter = null;
					return;
				}

				StopIndex = OctaveFreqs.FindClosestIndex( Frequency, 24 );

				// With neither averaging setting in use, the previous filter and averager are kept
				// unchanged.
				if ( AverageCycles != 0 || AverageTime > 0 )
				{
					// The larger of the cycle span at this frequency and the time in ms at 44.1
					// samples per ms, plus one: 4 cycles at 100 Hz (1764) versus 10 ms (441) gives
					// 1765.
					MinimumSamples = (int)Math.Max( AverageCycles * 44100d / Frequency, AverageTime * 44.1 ) + 1;
					if ( WarbleSamples != 0 )
					{
						int Mod = MinimumSamples % WarbleSamples;
						// Rounds up to a whole number of warble periods; 883 with a 400-sample
						// warble becomes 1200.
						if ( Mod != 0 ) MinimumSamples += WarbleSamples - Mod;
					}

					NoiseAverage = new MovingAverageFilter( MinimumSamples );
					Filter = NarrowbandMeasurementFilters.CreateFilter( (double)Frequency );
				}

				// Re-enters the same lock, which the thread already holds, and rearms the ignore
				// window for the new frequency.
				Reset();
			}
			// Critical-section end
		}

		#endregion

		/// <summary>
		/// Caches the shared octave table once for all instances.
		/// </summary>
		static NarrowbandLevelMeter()
		{
			OctaveFreqs = OctaveFrequencies.Instance;
		}
	}
}
