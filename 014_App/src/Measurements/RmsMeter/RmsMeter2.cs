/*
 * Holds a settable list of input transducers and a chain of RmsMeterMeasurement subscribers, with
 * no measurement loop of its own. The list is created empty in the constructor. The event keeps
 * subscribers through a compare-and-swap loop that retries when another thread changes the chain
 * between the read and the swap.
 */
namespace Measurements.RmsMeter
{
	/// <summary>
	/// Wrapper for the meter. This is stand alone class, i.e. it does not derive from the
	/// measurement base class.
	/// </summary>
	internal class RmsMeter2 : ZenveNo.GeneralHardware.HitRem.IRmsMeter
	{
		public System.Collections.Generic.IList<ZenveNo.GeneralHardware.HitRem.InputTransducer> MeasuringTransducers
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.measuringTransducers; }
            // Stores the given reference as is, with no null check, so after a caller sets null
            // the getter returns null.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set { this.measuringTransducers = value; }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public RmsMeter2()
			: base()
		{
			// Starts with an empty list so the getter returns a usable list until a caller sets
			// another one.
			this.measuringTransducers = new System.Collections.Generic.List<ZenveNo.GeneralHardware.HitRem.InputTransducer>();
		}

		private System.Collections.Generic.IList<ZenveNo.GeneralHardware.HitRem.InputTransducer> measuringTransducers;

		private ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate rmsMeterMeasurementHandler;

		public event ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate RmsMeterMeasurement
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            add
            {
                // Retry loop: if the field changed since it was read, CompareExchange returns the
                // newer chain and the value is combined with that instead, so no concurrent
                // subscription is dropped.
                ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate previous,
                    current = this.rmsMeterMeasurementHandler;
			    do
			    {
				    previous = current;
				    ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate combined = 
					    (ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate)
					    System.Delegate.Combine((System.Delegate)previous, (System.Delegate)value);
				    current = System.Threading.Interlocked.CompareExchange(ref this.rmsMeterMeasurementHandler, combined, previous);
			    } while ((object)current != (object)previous);
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            remove
            {
                ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate previous,
                    current = this.rmsMeterMeasurementHandler;
			    do
			    {
				    previous = current;
				    ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate reduced = 
					    (ZenveNo.GeneralHardware.HitRem.RmsMeterMeasurementDelegate)
					    System.Delegate.Remove((System.Delegate)previous, (System.Delegate)value);
				    current = System.Threading.Interlocked.CompareExchange(ref this.rmsMeterMeasurementHandler, reduced, previous);
			    } while ((object)current != (object)previous);
            }
		}
	}
}
