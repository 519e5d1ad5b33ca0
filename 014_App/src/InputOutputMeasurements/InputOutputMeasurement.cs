/*
 * Simulates an input/output level sweep. DoMeasurement walks the input level from StartLevel to
 * StopLevel in Resolution steps, and the step spacing comes from Resolution and StimulusSpeed. At
 * each step it reports the level together with a randomly offset output level through
 * NewMeasurement. The sweep repeats while continuous is set. SetDefaults supplies a 40 to 100
 * sweep at 1 per step and speed 20.
 */
using System;
using System.Runtime.CompilerServices;
using HitRemMeasurements;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore.Simulation;

namespace InputOutputMeasurements
{
	internal class InputOutputMeasurement : HitRemMeasurementBase, IInputOutputMeasurement, IHitRemBase, IMeasurement
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InputOutputMeasurement(MainHitRemLogic logic) : base(logic)
		{
			this.SetDefaults();
		}

		internal override MeasurementType MeasurementType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return MeasurementType.HitRem_IO;
			}
		}

		public override Type GetInterfaceType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return typeof(IInputOutputMeasurement);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool GetFeatureSupported(string feature)
		{
			return base.GetFeatureSupported(feature);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetDefaults()
		{
			base.SetDefaults();
			this.signalType = SignalType.Sweep;
			this.stimulusSpeed = 20.0;
			this.resolution = 1.0;
			this.startLevel = 40.0;
			this.stopLevel = 100.0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void DoMeasurement()
		{
			base.DoMeasurement();
			// Milliseconds per step, truncated to int; with the defaults this is 1000 * 1 / 20 =
			// 50 ms.
			int num = (int)(1000.0 * this.resolution / this.stimulusSpeed);
			double num2 = 0.0;
			do
			{
				// With the defaults the loop visits 40, 41, ... 100, which is 61 points.
				// Resolution must be positive for the level to advance. Repeated double addition
				// of a non-integral step can decide whether StopLevel itself is reached.
				for (double num3 = this.startLevel; num3 <= this.stopLevel; num3 += this.resolution)
				{
					int milliseconds = (int)num2;
					// Waits until the cumulative offset (0, 50, 100 ms with the defaults); a false
					// result exits without calling MeasurementEnded.
					if (!this.WaitForDelay(milliseconds))
					{
						return;
					}
					// Copying the event to a local means the null check and the call see the same
					// delegate, even if a subscriber detaches in between.
					SimpleMeasurementDelegate handler = this.NewMeasurement;
					if (handler != null)
					{
						double num4 = this.NextRandomDouble(-1.0, 1.0);
						// Reports the input level and, as the output, that level plus a random
						// offset taken with arguments -1 and 1.
						handler(num3, num3 + num4);
					}
					num2 += (double)num;
				}
			}
			while (this.continuous);
			this.MeasurementEnded();
		}

		public double Resolution
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.resolution;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.resolution = value;
			}
		}

		public double StartLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.startLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.startLevel = value;
			}
		}

		public double StopLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.stopLevel;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.stopLevel = value;
			}
		}

		public double StimulusSpeed
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.stimulusSpeed;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.stimulusSpeed = value;
			}
		}

		public event SimpleMeasurementDelegate NewMeasurement;

		private double stimulusSpeed;

		private double resolution;

		private double startLevel;

		private double stopLevel;
	}
}
