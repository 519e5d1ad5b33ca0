/*
 * Decides when a test signal has settled at a target level, correcting the output gain along the
 * way. ChangeFrequency works out how many in-window samples count as settled and sets DelayCounter
 * negative by the hardware delay plus the averager length. Threshold turns the target and
 * tolerance into a power window. Validate takes averaged power blocks and, once the delay is
 * spent, counts how many trailing samples stay inside the window. It resets the gain when the
 * level is off by more than the tolerance, warns on low input, and reports settled once the count
 * passes the computed length. Start first sets the output gain to 120 dB.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using ZenveNo.GeneralHardware.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;

using Averaging;
using HitRemMeasurements;
using MagnumOutputs;
using MeasurementControls;
using Sampling;
using Tones;

namespace App.Measurement.Settling
{
	/// <summary>
	/// Represents the audio measurements start delay filter.
	/// </summary>
	internal class SettlingMeasurement2 : ISampler, IToneGenerator
	{
		// Internal fields.
		private readonly HardwareControl HardCont;

		/// <summary>
		/// Settle time in ms, set through SettleTime.
		/// </summary>
		private int WarmUpTime;
		/// <summary>
		/// Stores the SettleCycles value.
		/// </summary>
		private int MaximumLevel;
		/// <summary>
		/// Count of in-window samples that Validate must exceed before it returns true; set by
		/// ReevaluateValues.
		/// </summary>
		private int MinimumLevel;
		/// <summary>
		/// Power bounds from Threshold, against which IsWarmedUp tests each averaged sample.
		/// </summary>
		private double MaximumLevelValue;
		private double MinimumLevelValue;
		private readonly WarningDelegate WarnHandler;

		private double ToleranceValue;
		private double Reference;

		private ErrorCode WarmUpFilterError;

		/// <summary>
		/// Consecutive in-window samples counted back from the newest; negative while a gain-change
		/// delay runs.
		/// </summary>
		private int SettleCounter;
		/// <summary>
		/// Samples seen since the last frequency or gain change; nothing is judged until it reaches
		/// the averager's CycleCount.
		/// </summary>
		private int DelayCounter;
		/// <summary>
		/// Output gain in dB computed from the current shortfall; capped at 120.
		/// </summary>
		private double LevelError;
		private IAverager AverageMethodValue;
		private MagnumOutputChannel OutputChannel;
		private bool IgnoreNoiseValue;
		private byte[] SubstitutionBuffer;

		#region Constructors

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		/// <param name="NewParameter">HardwareControl object this object reads the hardware delays from.</param>
		/// <param name="InitializationSettings">Settings that supply the warning handler.</param>
		[MethodImpl( MethodImplOptions.NoInlining )]
		public SettlingMeasurement2( HardwareControl NewParameter, MeasurementBase InitializationSettings )
		{
			HardCont = NewParameter;
			WarnHandler = InitializationSettings.Warning;
		}

		#endregion

		#region Filter overrides

		[MethodImpl( MethodImplOptions.NoInlining )]
		internal double GetLevelError()
		{
			return LevelError;
		}

		public IAverager AverageMethod
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return AverageMethodValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				AverageMethodValue = value;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public double GetToleranceDb()
		{
			return ToleranceValue;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Tolerance( double NewTolerance )
		{
			ToleranceValue = NewTolerance;
		}

		public int SettleTime
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return WarmUpTime;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				WarmUpTime = value;
			}
		}
		public int SettleCycles
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return MaximumLevel;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				MaximumLevel = value;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public double GetTargetLevel()
		{
			return Reference;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Threshold( double NewReference )
		{
			Reference = NewReference;
			// Reads the tolerance at this moment, so Tolerance must be set first. Reference 100
			// with tolerance 1 gives a window from 10^-4.5 ≈ 3.16e-5 to 10^-4.3 ≈ 5.01e-5.
			MinimumLevelValue = Reference - GetToleranceDb() - 144;
			MinimumLevelValue = Math.Pow( 10, MinimumLevelValue / 10 );
			MaximumLevelValue = Reference + GetToleranceDb() - 144;
			MaximumLevelValue = Math.Pow( 10, MaximumLevelValue / 10 );
			WarmUpFilterError = ErrorCode.Success;
		}

		public MagnumOutputChannel Output
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return OutputChannel;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				OutputChannel = value;
			}
		}

		public bool IgnoreNoise
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			get
			{
				return IgnoreNoiseValue;
			}
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				IgnoreNoiseValue = value;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public virtual byte[] Samples()
		{
			return SubstitutionBuffer;
		}

		public virtual byte[] SubstitutionData
		{
			[MethodImpl( MethodImplOptions.NoInlining )]
			set
			{
				SubstitutionBuffer = value;
			}
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public virtual bool Validate( double[] Input, bool Bypass )
		{
			// Only the newest averaged sample sets the level; Reference minus that level is how
			// far the input is off.
			double CurrentAmplitude = MeasurementFactory.PowerToLevel( Input[ Input.Length - 1 ] );
			double AmplitudeDifference = Reference - CurrentAmplitude;
			// Current output level minus the shortfall: with output at 60 and AmplitudeDifference
			// 10 the result is 50.
			LevelError = Output.GetActualLevel() - AmplitudeDifference;

			bool LevelTooLow;
			// Values above 120 are capped at 120 and mark the input as too low.
			if ( LevelError > 120 )
			{
				LevelTooLow = true;
				LevelError = 120;
			}
			else
			{
				LevelTooLow = false;
			}

			DelayCounter += Input.Length;
			// Until the pending delay is used up, SettleCounter is reset and false returned; right
			// after ChangeFrequency this takes the total delay plus twice CycleCount samples.
			if ( DelayCounter >= AverageMethod.CycleCount() )
			{
				lock ( this )
				{
					SettleCounter = IsWarmedUp( Input );
				}

				// Bypass still updates the run count but never changes the gain or reports
				// settled.
				if ( Bypass )
				{
					return false;
				}

				// Runs only when the block ended outside the window, that is, when the trailing
				// run is shorter than the block.
				if ( SettleCounter < Input.Length )
				{
					if ( LevelError < 0 )
					{
						// A large shortfall together with a gain below -10 is replaced by 20;
						// other negative gains are only traced.
						if ( AmplitudeDifference > 40 && LevelError < -10 )
						{
							LevelError = 20;
						}
						else Trace.WriteLine( string.Format( ResourceStrings.StringTable.GetString( 1808 ), -LevelError ) );
					}

					// Within tolerance the gain is kept; otherwise it is applied, and both
					// counters restart negative by the primary delay, plus the player delay when
					// the new gain is negative.
					if ( Math.Abs( AmplitudeDifference ) > GetToleranceDb() )
					{
						lock ( this ) Output.SetOutputGainDb( LevelError );
						int GainDelay = HardCont.GetPrimaryDelay();

						if ( LevelError < 0 )
						{
							GainDelay += HardCont.GetPlayerDelay();
						}

						DelayCounter = SettleCounter = -GainDelay;
					}
				}

				if ( LevelTooLow )
				{
					// IgnoreNoise makes a too-low input count as settled and skips the warning.
					if ( IgnoreNoise )
					{
						return true;
					}

					if ( WarnHandler != null )
					{
						WarnHandler( WarningCode.LowInputLevel );
					}
				}

				// Settled only after more than MinimumLevel consecutive in-window samples.
				return SettleCounter > MinimumLevel;
			}

			SettleCounter = 0;
			return false;
		}

		#region WarmUpFilterError

		[MethodImpl( MethodImplOptions.NoInlining )]
		public ErrorCode LastError()
		{
			return WarmUpFilterError;
		}

		#endregion

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void Start()
		{
			// Start delay filter must start filtering at the top of the input range.
			Output.SetOutputGainDb( 120 );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public double Level()
		{
			return 140;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private int IsWarmedUp( double[] Input )
		{
			// Scans back from the newest sample, and the first out-of-window sample ends the run:
			// with 1024 samples and index 723 out, 300 are counted.
			for ( int i = Input.Length - 1; i >= 0; --i )
			{
				if ( Input[ i ] < MinimumLevelValue || Input[ i ] > MaximumLevelValue )
				{
					return Input.Length - 1 - i;
				}
			}

			// A block lying wholly inside the window extends the previous run.
			return SettleCounter + Input.Length;
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		private void ReevaluateValues( int RepetitionPeriod )
		{
			double CounterInMilliseconds;
			if ( RepetitionPeriod != 0 )
			{
				// Seconds for SettleCycles periods at RepetitionPeriod Hz or WarmUpTime ms,
				// whichever is longer, then turned into samples at 44.1 kHz: 10 cycles at 1000 Hz
				// (0.01 s) versus 50 ms gives 2205.
				CounterInMilliseconds = System.Math.Max( (double)MaximumLevel / (double)RepetitionPeriod, WarmUpTime / 1000d );
			}
			else CounterInMilliseconds = WarmUpTime / 1000d;

			CounterInMilliseconds = CounterInMilliseconds * 44100;
			MinimumLevel = System.Convert.ToInt32( CounterInMilliseconds );
		}

		[MethodImpl( MethodImplOptions.NoInlining )]
		public void ChangeFrequency( int Frequency )
		{
			// Critical-section start
			lock ( this )
			{
				ReevaluateValues( Frequency );
				int DelayLength = HardCont.GetTotalDelay();
				// AverageMethod must be set here; its length is added so that the first full
				// average is awaited.
				DelayLength += AverageMethod.CycleCount();
				DelayCounter = -DelayLength;
			}
			// Critical-section end
		}

		#endregion
	}
}
