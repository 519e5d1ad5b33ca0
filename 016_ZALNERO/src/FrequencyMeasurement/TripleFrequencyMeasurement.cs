/*
 * Steps the generator through three frequencies on every cycle and collects calibrated two-channel
 * blocks at each one until the settling check ends that step. The last value of every block is
 * then averaged over all three frequencies and reported through NewMeasurement. SetupMeasurement
 * must run before DoAnalysis, because it replaces unset frequencies and starts the generator at
 * the first one. The stop signal, a failed level check or the end of the cycles ends the analysis
 * at once.
 */
namespace FrequencyMeasurement
{
	using System.Linq;
	using System.Threading;

	using App.Measurement.Filtering;
	using HitRemMeasurements;
	using ZenveNo.GeneralHardware.HitRem;
	using ZenveNo.HardwareControl.HitRem;
	using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
	using MeasurementControls;
	using ITripleFrequencyMeasurement = ZenveNo.HardwareControl.HitRem.ITripleFrequencyMeasurement;
	using IRmsMeasurement = ZenveNo.HardwareControl.HitRem.IRmsMeasurement;

	/// <summary>
	/// Plays the tone at three frequencies in turn, waiting for each to settle, and reports the
	/// averaged power of both channels as levels once per cycle. As the RMS measurement its
	/// frequencies are not set and all three take the generator's frequency.
	/// </summary>
	internal class TripleFrequencyMeasurement : MeasurementBase, ITripleFrequencyMeasurement, IRmsMeasurement, IMeasurement
	{
		/// <summary>
		/// A zero entry means the frequency is not set, and SetupMeasurement replaces it.
		/// </summary>
		private readonly int[] frequencies = new int[3];

		public int Frequency1
		{
			get
			{
				return this.frequencies[0];
			}
			set
			{
				this.frequencies[0] = value;
			}
		}

		public int Frequency2
		{
			get
			{
				return this.frequencies[1];
			}
			set
			{
				this.frequencies[1] = value;
			}
		}

		public int Frequency3
		{
			get
			{
				return this.frequencies[2];
			}
			set
			{
				this.frequencies[2] = value;
			}
		}

		public SimpleMeasurementDelegate NewMeasurement { get; set; }

		public TripleFrequencyMeasurement(HardwareControl parent)
			: base(parent)
		{
			this.PrimaryAverager = new NarrowbandLevelMeter(parent);
			this.SecondaryAverager = new NarrowbandLevelMeter(parent);
		}

		protected override void SetupMeasurement()
		{
			var signal = this.ReferenceHardware.GetOutput().GetSignalControl();
			// Only zero entries are filled, so explicit settings are kept; for example {1000, 0,
			// 0} with the generator at 440 becomes {1000, 440, 440}.
			for (int i = 0; i < 3; i++)
				if (this.frequencies[i] == 0) this.frequencies[i] = signal.Frequency;
			signal.Frequency = this.frequencies.First();
		}

		protected internal override void DoAnalysis()
		{
			// WaitAny returns the lowest signalled index, so pending data wins over stop; a 500 ms
			// timeout returns WaitTimeout rather than 1 and falls through to TryMeasure.
			var waitHandles = new WaitHandle[] { this.DataReadySignal, this.StopSignal };
			while (this.IsRunning)
			{
				double ch1Avg = 0;
				double ch2Avg = 0;
				int averageCount = 0;
				for (int frequencyIndex = 0; frequencyIndex < 3; frequencyIndex++)
				{
					int frequency = this.frequencies[frequencyIndex];
					this.ReferenceHardware.GetOutput().Signal.Frequency = frequency;
					// Stays on this frequency until BackgroundNoiseFinished reports done or the
					// measurement stops; the returns leave the whole analysis.
					while (true)
					{
						if (WaitHandle.WaitAny(waitHandles, 500) == 1)
						{
							return;
						}
						double[] channel1Data, channel2Data;
						bool phaseInversion;
						if (this.TryMeasure(out channel1Data, out channel2Data, out phaseInversion))
						{
							// This break leaves only the inner loop, so the remaining frequencies
							// are still stepped through before the cycle ends.
							if (!this.IsRunning) break;

							if (this.ReferenceRmsCalibration != null)
							{
								this.ReferenceRmsCalibration.Process(channel1Data, null);
							}
							if (this.MeasureRmsCalibration != null)
							{
								this.MeasureRmsCalibration.Process(channel2Data, null);
							}
							this.RmsMeter.UpdateRmsMeterPair(this.ReferenceRmsCalibration, this.MeasureRmsCalibration);

							this.PrimaryAverager.ComputeAverage(channel1Data);
							this.SecondaryAverager.ComputeAverage(channel2Data);

							// averageCount counts blocks over all three frequencies, so a
							// frequency that takes longer to settle weighs more; with 2, 3 and 5
							// blocks the sum of 10 values is divided by 10.
							ch1Avg += channel1Data.Last();
							ch2Avg += channel2Data.Last();
							averageCount++;

							if (this.CheckMeasuredLevels(channel1Data, new[] { channel2Data })) return;

							bool isSettled = this.ReferenceHardware.TryFeed(channel1Data, phaseInversion);
							if (this.BackgroundNoiseFinished(isSettled)) break;

							this.DataProcessor.DelayToLessenCPU();
						}
					}
				}

				ch1Avg /= averageCount;
				ch2Avg /= averageCount;

				if (this.NewMeasurement != null)
				{
					this.NewMeasurement(MeasurementFactory.PowerToLevel(ch1Avg), MeasurementFactory.PowerToLevel(ch2Avg));
				}

				if (this.AdvanceCycle()) return;

				// Multiplying before dividing keeps the integer result exact; a 500 ms delay gives
				// 44100 * 500 / 1000 = 22050 samples.
				this.SamplesRemaining = (44100 * this.ContinuousDelaySetting) / 1000;
			}
		}
	}
}
