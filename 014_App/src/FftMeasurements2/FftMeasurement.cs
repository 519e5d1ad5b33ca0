/*
 * Simulates an FFT measurement. After the base setup, DoMeasurement builds a SignalSimulator from
 * the input level and measurement count. It then steps through the passes 40 ms apart and pushes
 * noisy, smoothed and octave-interpolated results to three of its events. The whole pass repeats
 * while continuous is set. The constructor fixes the octave band list once, and the settings
 * properties only store and return values.
 */
using System;
using System.Runtime.CompilerServices;
using HitRemMeasurements;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;
using SignalSimulation;

namespace FftMeasurements2
{
	internal class FftMeasurement : HitRemMeasurementBase, IFftMeasurement, IHitRemBase, IMeasurement
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FftMeasurement(MainHitRemLogic logic) : base(logic)
		{
			this.correctionMethod = FftCorrectionMethod.MultiplierAndOffset;
			this.SetDefaults();
			// Looks up the table indices closest to 100 and 10000, passing the second argument of
			// 24 as it stands.
			int num = octaveFrequencies.FindClosestIndex(100, 24);
			int num2 = octaveFrequencies.FindClosestIndex(10000, 24);
			// The band array is the inclusive slice between the two indices, so its length is num2
			// - num + 1. For example, indices 10 and 30 give 21 bands; num2 must not be below num.
			this.octaveBandFrequencies = new double[num2 - num + 1];
			Array.Copy(octaveFrequencies.FrequencyArray, num, this.octaveBandFrequencies, 0, this.octaveBandFrequencies.Length);
		}

		public double FrequencyStep
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 43.06640625;
			}
		}

		public int AverageCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.averageCount;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.averageCount = value;
			}
		}

		public int SingleMeasurementTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Matches the 40 ms step that DoMeasurement waits between simulated results.
				return 40;
			}
		}

		public bool Linearization
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.linearization;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.linearization = value;
			}
		}

		public double LinearizationLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.linearizationLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.linearizationLevel = value;
			}
		}

		public string WaveFileName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.waveFileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.waveFileName = value;
			}
		}

		public double CrestFactor
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return 0.0;
			}
		}

		public FftCorrectionMethod CorrectionMethod
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.correctionMethod;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.correctionMethod = value;
			}
		}

		public CorrectionCurve OutputCorrection
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.outputCorrection;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.outputCorrection = value;
			}
		}

		public IAuxiliarySignal AuxiliarySignal
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.auxiliarySignal;
			}
		}

		public double[] OctaveFrequencies
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Returns the internal array itself, so a caller that writes into it changes the
				// bands that later octave notifications interpolate onto.
				return this.octaveBandFrequencies;
			}
		}

		public event FftMeasurementDelegate NewMeasurement;

		public event FftMeasurementDelegate NewRawMeasurement;

		public event FftMeasurementDelegate NewOctaveMeasurement;

		public event FftMeasurementDelegate NewRawOctaveMeasurement;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetDefaults()
		{
			base.SetDefaults();
			// Each pass produces 50 simulated results unless the inherited measurementCount is
			// changed.
			this.measurementCount = 50;
			this.averageCount = 50;
			this.signalType = SignalType.NoiseStatic;
		}

		internal override MeasurementType MeasurementType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MeasurementType.HitRem_FFT;
			}
		}

		public override Type GetInterfaceType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(IFftMeasurement);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DoMeasurement()
		{
			base.DoMeasurement();
			int num = 40;
			double num2 = 0.0;
			// The simulator is built once per call, so every continuous pass reuses the same
			// instance and its smoothing state.
			SignalSimulator simulator = new SignalSimulator(this.inputLevel, 40.0, this.measurementCount);
			do
			{
				for (int i = 0; i < this.measurementCount; i++)
				{
					// num2 is the cumulative offset (0, 40, 80 ms and so on) and keeps growing
					// across continuous passes instead of restarting.
					int milliseconds = (int)num2;
					// A false result leaves the method at once, so MeasurementEnded is not called
					// for a stopped run.
					if (!this.WaitForDelay(milliseconds))
					{
						return;
					}
					// The smoothing is updated with the step index before the notifications, so
					// the raw, smoothed and octave events all report the same step.
					simulator.UpdateSmoothing(i);
					simulator.NotifyNoisy(this.NewRawMeasurement);
					simulator.NotifySmoothed(this.NewMeasurement);
					simulator.NotifySmoothedInterpolated(this.NewOctaveMeasurement, this.octaveBandFrequencies);
					num2 += (double)num;
				}
			}
			while (this.continuous);
			// Only reached once a non-continuous pass has run every step without being stopped.
			this.MeasurementEnded();
		}

		private int averageCount;

		private bool linearization;

		private double linearizationLevel;

		private string waveFileName;

		private FftCorrectionMethod correctionMethod;

		private CorrectionCurve outputCorrection;

		private readonly double[] octaveBandFrequencies;
	}
}
