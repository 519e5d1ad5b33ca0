/*
 * Steps through frequency-table entries from StartFrequency to StopFrequency at the chosen
 * Resolution, repeating the sweep while continuous is set. It reports a level and a result for
 * each entry to NewMeasurement subscribers. The constructor takes the shared OctaveFrequencies
 * instance before SetDefaults. DoMeasurement reads the resolution and both frequency fields once
 * when it starts. activeFrequency is updated before each wait so it names the entry being worked
 * on.
 */
namespace Measurements.Sweep
{
	/// <summary>
	/// Wrapper for the sweep measurement
	/// </summary>
	internal class SweepMeasurement2 : HitRemMeasurements.HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.ISweepMeasurement
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SweepMeasurement2(ZenveNo.HitRemCore.Simulation.MainHitRemLogic logic)
			: base(logic)
		{
			frequencyTable = ZenveNo.HitRemCore.OctaveFrequencies.Instance;

			SetDefaults();
		}

		/// <summary>
		/// The setters store values without range checks. Since DoMeasurement reads these fields
		/// only at its start, changes made during a run apply from the next run.
		/// </summary>
		public ZenveNo.GeneralHardware.HitRem.SweepResolution Resolution
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return this.resolution; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set { this.resolution = value; }
		}

		public int StartFrequency
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.startFrequency; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.startFrequency = value; }
        }

		public int StopFrequency
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.stopFrequency; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.stopFrequency = value; }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void SetDefaults()
		{
			base.SetDefaults();

            this.signalType = ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise;

			// These run after base.SetDefaults and select a PerThird sweep from 125 to 8000 with
			// white noise.
			this.resolution = ZenveNo.GeneralHardware.HitRem.SweepResolution.PerThird;
			this.startFrequency = 125;
			this.stopFrequency = 8000;
		}

		private ZenveNo.GeneralHardware.HitRem.SweepResolution resolution;
		private int startFrequency;
		private int stopFrequency;

		private ZenveNo.HitRemCore.OctaveFrequencies frequencyTable;

		internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return ZenveNo.GeneralHardware.HitRem.MeasurementType.Spectrum | ZenveNo.GeneralHardware.HitRem.MeasurementType.FixedSweep; }
        }

		public override System.Type GetInterfaceType
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return typeof(ZenveNo.GeneralHardware.HitRem.ISweepMeasurement); }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool GetFeatureSupported(string feature)
		{
			return base.GetFeatureSupported(feature);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void DoMeasurement()
		{
			base.DoMeasurement();

			var stepDelay = 50;	//in ms

			double delay = 0;

			var level = inputLevel;
			// level stays at inputLevel for the whole run, while result starts 40 above it and
			// drifts: with inputLevel 50 and offsets 0.3 then -0.7, the handler gets 90.3 and then
			// 89.6, both at level 50.
			var result = inputLevel + 40;

			// The enum's integer value is passed as the table resolution, so each SweepResolution
			// member must match a resolution the table understands. Start and stop become the
			// closest table indices, and when the start index is above the stop index the for loop
			// runs no steps.
			var step = frequencyTable.GetStep((int)this.resolution);
			var startIndex = frequencyTable.FindClosestIndex(this.startFrequency, (int)this.resolution);
			var stopIndex = frequencyTable.FindClosestIndex(this.stopFrequency, (int)this.resolution);

			do
			{
				for (int index = startIndex; index <= stopIndex; index += step)
				{
					// Set before the wait, so activeFrequency names this entry even if the wait
					// ends the run.
					this.activeFrequency = frequencyTable.FrequencyArray[index];

					// delay accumulates by stepDelay and is not reset between sweeps; a false
					// return leaves without MeasurementEnded.
					if (!WaitForDelay((int)delay))
						return;

	//the user code
					if (this.newMeasurementHandler != null)
					{
                        result += NextRandomDouble(-1.0, 1.0);

                        this.newMeasurementHandler.Invoke(frequencyTable.FrequencyArray[index], level, result);
					}

				//end of the user code

					delay += stepDelay;
				}
			}
			while (continuous);

			MeasurementEnded();
		}

		private ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate newMeasurementHandler;

		public event ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate NewMeasurement
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				// Compare-and-swap retry keeps concurrent subscriptions: the chain is stored only
				// if the field still holds what was read.
				ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate previous, current =
					this.newMeasurementHandler;
				do
				{
					previous = current;
					ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate combined =
						(ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate)
						System.Delegate.Combine((System.Delegate)previous, (System.Delegate)value);
					current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurementHandler, combined, previous);
				} while ((object)current != (object)previous);
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate previous, current =
					this.newMeasurementHandler;
				do
				{
					previous = current;
					ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate reduced =
						(ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate)
						System.Delegate.Remove((System.Delegate)previous, (System.Delegate)value);
					current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurementHandler, reduced, previous);
				} while ((object)current != (object)previous);
			}
		}
	}
}
