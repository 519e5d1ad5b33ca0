/*
 * Simulates an intermodulation distortion measurement. DoMeasurement runs measurementCount steps
 * 40 ms apart, repeated while continuous is set. At each step a SignalSimulator built from the
 * input level advances its smoothing and feeds NewFftMeasurement. NewMeasurement receives three
 * random distortion figures. FrequencyDistance is only stored and returned.
 */
using System;
using System.Runtime.CompilerServices;
using HitRemMeasurements;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;
using SignalSimulation;

namespace IntermodulationMeasurements
{
	internal class IntermodulationMeasurement : HitRemMeasurementBase, IIntermodulatedDistortionMeasurement, IHitRemBase, IMeasurement
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntermodulationMeasurement(MainHitRemLogic logic) : base(logic)
		{
			this.SetDefaults();
		}

		internal override MeasurementType MeasurementType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MeasurementType.HitRem_IMD;
			}
		}

		public override Type GetInterfaceType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(IIntermodulatedDistortionMeasurement);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetFeatureSupported(string feature)
		{
			return base.GetFeatureSupported(feature);
		}

		public int FrequencyDistance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.frequencyDistance;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.frequencyDistance = value;
			}
		}

		public double FrequencyStep
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Same constant as the FFT measurement reports.
				return 43.06640625;
			}
		}

		public int SingleMeasurementTime
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Matches the 40 ms spacing that DoMeasurement uses between steps.
				return 40;
			}
		}

		public event FftMeasurementDelegate NewFftMeasurement;

		public event NewDistorsionMeasurementDelegate NewMeasurement;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DoMeasurement()
		{
			base.DoMeasurement();
			base.DoMeasurement();
			int num = 40;
			double num2 = 0.0;
			// Created once per call, so continuous passes share its smoothing state.
			SignalSimulator simulator = new SignalSimulator(this.inputLevel, 40.0, this.measurementCount);
			do
			{
				for (int i = 0; i < this.measurementCount; i++)
				{
					// Cumulative offset of 0, 40, 80 ms and so on, which keeps growing across
					// continuous passes.
					int milliseconds = (int)num2;
					// A false result returns without MeasurementEnded.
					if (!this.WaitForDelay(milliseconds))
					{
						return;
					}
					simulator.UpdateSmoothing(i);
					// Only the smoothed spectrum is raised here; no raw or octave data is sent.
					simulator.NotifySmoothed(this.NewFftMeasurement);
					// Copied to a local so the null check and the call use the same delegate.
					NewDistorsionMeasurementDelegate handler = this.NewMeasurement;
					if (handler != null)
					{
						// Each figure comes from NextRandomDouble with the bounds given here,
						// drawn fresh for every step.
						handler(this.NextRandomDouble(5.0, 6.0), this.NextRandomDouble(3.0, 4.0), this.NextRandomDouble(3.0, 2.0));
					}
					num2 += (double)num;
				}
			}
			while (this.continuous);
			// Reached only after a non-continuous pass finishes every step.
			this.MeasurementEnded();
		}

		private int frequencyDistance;
	}
}
