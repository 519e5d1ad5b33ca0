/*
 * Reports one level and one result value per step, measurementCount steps per pass, and repeats
 * passes while continuous is set. It raises NewMeasurement for each step that has a subscriber.
 * The constructor applies the base class defaults, since no SetDefaults override exists here.
 * Subscriptions are kept in newMeasurementHandler through lock-free accessors.
 */
namespace Measurements.Rms
{
	/// <summary>
	/// Wrapper for the main RMS measurement
	/// </summary>
	internal class RmsMeasurement : HitRemMeasurements.HitRemMeasurementBase,ZenveNo.GeneralHardware.HitRem.IRmsMeasurement 
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RmsMeasurement(ZenveNo.HitRemCore.Simulation.MainHitRemLogic logic)
			: base(logic)
		{
			SetDefaults();
		}

		internal override ZenveNo.GeneralHardware.HitRem.MeasurementType MeasurementType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return ZenveNo.GeneralHardware.HitRem.MeasurementType.Weighting | ZenveNo.GeneralHardware.HitRem.MeasurementType.SingleValueResult; }
		}

		public override System.Type GetInterfaceType
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return typeof(ZenveNo.GeneralHardware.HitRem.IRmsMeasurement); }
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

			do
			{
				for (var i = 0; i < measurementCount; i++)
				{
					// The value handed to WaitForDelay grows by stepDelay each step and carries
					// over into later passes: 0, 50, 100 and so on. A false return ends the method
					// before MeasurementEnded is called.
					if (!WaitForDelay((int)delay))
						return;

	//the user code

					var lvl = inputLevel;
					// Values are rebuilt from inputLevel at every step rather than carried over,
					// so they do not drift between steps.
					var res = inputLevel + 40;

					if (this.newMeasurementHandler != null)
					{
						var delta = NextRandomDouble(-1.0, 1.0);

						lvl += delta;
						// The result moves twice as far as the level: with inputLevel 20 and delta
						// -0.5, the handler gets 19.5 and 59.0.
						res += 2 * delta;

						this.newMeasurementHandler.Invoke(lvl, res);
					}

				//end of the user code

					delay += stepDelay;
				}
			}
			while (continuous);

			this.MeasurementEnded();
		}

		private ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate newMeasurementHandler;

		public event ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate NewMeasurement
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Compare-and-swap loop: the combined chain is stored only if the field still
                // holds the chain that was read. Otherwise the newer chain is combined again, so
                // concurrent subscriptions are not lost.
                ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate previous, 
                    current = this.newMeasurementHandler;
			    do
			    {
				    previous = current;
				    ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate combined = 
					    (ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate)
					    System.Delegate.Combine((System.Delegate)previous, (System.Delegate)value);
				    current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurementHandler, combined, previous);
			    } while ((object)current != (object)previous);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate previous,
                    current = this.newMeasurementHandler;
			    do
			    {
				    previous = current;
				    ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate reduced = 
					    (ZenveNo.GeneralHardware.HitRem.SimpleMeasurementDelegate)
					    System.Delegate.Remove((System.Delegate)previous, (System.Delegate)value);
				    current = System.Threading.Interlocked.CompareExchange(ref this.newMeasurementHandler, reduced, previous);
			    } while ((object)current != (object)previous);
            }
		}
	}
}
