/*
 * Reports a level and result pair at the fixed frequency setting, measurementCount times per pass,
 * repeated while continuous is set. Each report goes to NewMeasurement subscribers. Defaults come
 * from the base class with the signal type switched to white noise, applied from the constructor.
 * Subscribers are kept in newMeasurementHandler through compare-and-swap accessors, and
 * DoMeasurement reads that field directly.
 */
namespace Measurements.SingleFrequency
{
	/// <summary>
	/// Wrapper for the single frequency measurement
	/// </summary>
	internal class SingleFrequencyMeasurement : HitRemMeasurements.HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.ISingleFrequencyMeasurement
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SingleFrequencyMeasurement(ZenveNo.HitRemCore.Simulation.MainHitRemLogic logic)
			: base(logic)
		{
			SetDefaults();
		}

		public event ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate NewMeasurement
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				// Combines with the chain that was read and retries if another thread replaced it
				// before CompareExchange, so concurrent subscriptions are not lost.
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

		internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return ZenveNo.GeneralHardware.HitRem.MeasurementType.Spectrum | ZenveNo.GeneralHardware.HitRem.MeasurementType.SingleFrequency; }
		}

		public override System.Type GetInterfaceType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return typeof(ZenveNo.GeneralHardware.HitRem.ISingleFrequencyMeasurement); }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override bool GetFeatureSupported(string feature)
		{
			return base.GetFeatureSupported(feature);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void SetDefaults()
		{
			base.SetDefaults();

            // Set after base.SetDefaults so white noise replaces whatever signal type the base
            // chooses.
            signalType = ZenveNo.GeneralHardware.HitRem.SignalType.WhiteNoise;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void DoMeasurement()
		{
			base.DoMeasurement();

			var stepDelay = 50;	//in ms

			double delay = 0;

			do
			{
				for (var i = 0; i < measurementCount; i++)
				{
					// delay grows by stepDelay every step and is not reset between passes: 0, 50,
					// 100 and on. A false return from WaitForDelay leaves the method without
					// MeasurementEnded.
					if (!WaitForDelay((int)delay))
						return;

	//the user code

					var lvl = inputLevel;
					// Both values restart from inputLevel at each step, so they do not accumulate
					// across steps.
					var res = inputLevel + 40;

					if (this.newMeasurementHandler != null)
					{
						var delta = NextRandomDouble(-1.0, 1.0);

						lvl += delta;
						res += 2 * delta;

                        // The reported frequency is the current frequency field for every step;
                        // with inputLevel 30 and delta 0.25, the handler gets 30.25 and 70.5.
                        this.newMeasurementHandler.Invoke(this.frequency, lvl, res);
					}

				//end of the user code

					delay += stepDelay;
				}
			}
			while (continuous);

			this.MeasurementEnded();
		}

		private ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate newMeasurementHandler;
	}
}
