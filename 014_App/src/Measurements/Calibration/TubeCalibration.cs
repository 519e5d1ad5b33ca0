/*
 * Produces a calibration curve by stepping through frequency-table entries at resolution 24, from
 * the entry closest to 100 up to the one closest to 10000. Each reported result is stored negated
 * in measuredCurve. CalibrationCurve reads measuredCurve back with the sign flipped, falling back
 * to a clone of the curve Reload fetched when nothing was measured. Every read fills and returns
 * the same curveValues buffer.
 */
namespace Measurements.Calibration
{
	internal sealed class TubeCalibration : HitRemMeasurements.HitRemMeasurementBase, ZenveNo.GeneralHardware.HitRem.Calibration.ITubeCalibration
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public TubeCalibration(ZenveNo.HitRemCore.Simulation.MainHitRemLogic logic)
			: base(logic)
		{
			// Sized 201 to match the indices 0 to 200 that CalibrationCurve copies.
			this.curveValues = new double[201];
		}

		public bool IsLocalData
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return false; }
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteLocalData()
		{
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void DeleteHardwareData()
		{
		}

		private readonly double[] curveValues;

		private ZenveNo.GeneralHardware.HitRem.CorrectionCurve measuredCurve;

		private ZenveNo.GeneralHardware.HitRem.CorrectionCurve loadedCurve;

		private ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate newMeasurementHandler;

		int[] ZenveNo.GeneralHardware.HitRem.Calibration.ITubeCalibration.Frequencies
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.octaveFrequencies.FrequencyArray; }
		}

		public double[] CalibrationCurve
		{
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
			{
				// Null comes back only while neither curve exists, so callers must handle it
				// before Reload or a measurement has run.
				if (this.loadedCurve == null && this.measuredCurve == null)
					return null;

				// The getter writes state here: measuredCurve then holds loadedCurve.Clone(), and
				// later reads skip this branch.
				if (this.measuredCurve == null)
					this.measuredCurve = this.loadedCurve.Clone();

				// Negation undoes the sign DoMeasurement applies: a step result of 62.3 is stored
				// as -62.3 and read back as 62.3. The same array is returned every time and is
				// overwritten by the next read.
				for (var i = 0; i < 201; i++)
					this.curveValues[i] = -this.measuredCurve[i];

				return this.curveValues;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Reload()
		{
			// Fetches only once, for the current measuringTransducer; while loadedCurve is set,
			// later calls keep it.
			if (this.loadedCurve == null)
				this.loadedCurve = this.calibration.GetCalibrationCurve(this.measuringTransducer);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Save()
		{
		}

		public event ZenveNo.GeneralHardware.HitRem.FrequencyMeasurementDelegate NewMeasurement
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				// Lock-free subscribe: the combined chain is stored only if the field still holds
				// what was read; otherwise the loop retries with the newer chain, so concurrent
				// subscriptions are not lost.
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
			get { return ZenveNo.GeneralHardware.HitRem.MeasurementType.Spectrum | ZenveNo.GeneralHardware.HitRem.MeasurementType.CalibrationSF; }
		}

		public override System.Type GetInterfaceType
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get { return typeof(ZenveNo.GeneralHardware.HitRem.Calibration.ITubeCalibration); }
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void SetDefaults()
		{
			base.SetDefaults();

			// Set after base.SetDefaults so these values win over the base defaults.
			this.referenceTransducer = ZenveNo.GeneralHardware.HitRem.InputTransducer.Mic2;
			this.measuringTransducer = ZenveNo.GeneralHardware.HitRem.InputTransducer.NormalizingMic;
            this.signalType = ZenveNo.GeneralHardware.HitRem.SignalType.PinkNoise;
			this.frequency = 1000;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void DoMeasurement()
		{
			base.DoMeasurement();

			double delay = 0;
			// A new curve on each run drops earlier results, and CalibrationCurve stops falling
			// back to loadedCurve.
			this.measuredCurve = new ZenveNo.GeneralHardware.HitRem.CorrectionCurve(0, true);

			var level = inputLevel;
			// Neither value is reset inside the loops, so both drift across all steps and passes.
			var result = inputLevel;

			var step = this.octaveFrequencies.GetStep(24);		//third octaves
			var startIndex = this.octaveFrequencies.FindClosestIndex(100, 24);
			var stopIndex = this.octaveFrequencies.FindClosestIndex(10000, 24);

			do
			{
				for (var index = startIndex; index <= stopIndex; index += step)
				{
					// delay rises by 50 each step and is never reset, so later passes get ever
					// larger values; a false return exits at once without calling
					// MeasurementEnded.
					if (!WaitForDelay((int)delay))
						return;

					//the user code

					if (this.newMeasurementHandler != null)
					{
						var delta = NextRandomDouble(-1.0, 1.0);

						// result takes the shared delta plus its own offset: from inputLevel 60,
						// delta 0.4 and offset -0.2 give level 60.4 and result 60.2, which is
						// stored as -60.2.
						level += delta;
						result += delta + NextRandomDouble(-1.0, 1.0);


                        this.measuredCurve[index] = -result;
						this.newMeasurementHandler.Invoke(this.octaveFrequencies.FrequencyArray[index], level, result);
					}

					//end of the user code

					delay += 50;
				}
			}
			while (continuous);

			this.MeasurementEnded();
		}
	}
}
