/*
 * Sets the output attenuator to the signal level minus a threshold. Once the averager is ready, it
 * reports true each time more samples than a settle period plus one averaging cycle have arrived,
 * and then starts counting again. ChangeFrequency sets that period and is needed before Validate
 * compares against anything but zero.
 */
namespace TimedSettleMeasurement
{
	using System;

	using Averaging;
	using ZenveNo.GeneralHardware.HitRem;
	using MagnumOutputs;
	using Sampling;
	using Tones;

	internal class TimedSettleMeasurementImpl : ISampler, IToneGenerator
	{
		private readonly double signalLevel;
		private int current;
		private int periodSize;

		private ErrorCode errorCode;

		private IAverager averageMethod;
		private MagnumOutputChannel output;

		private int numberOfCycles;
		private int settleTime;

		private byte[] substitutionData;

		public TimedSettleMeasurementImpl(int levelSetting)
		{
			// The setting is in hundredths, so 9000 gives 90.0; zero gives 120.
			if (levelSetting == 0)
			{
				this.signalLevel = 120d;
				return;
			}

			this.signalLevel = levelSetting / 100d;
		}

		public IAverager AverageMethod
		{
			get
			{
				return this.averageMethod;
			}
			set
			{
				this.averageMethod = value;
			}
		}

		public MagnumOutputChannel Output
		{
			get
			{
				return this.output;
			}
			set
			{
				this.output = value;
			}
		}

		public int SettleCycles
		{
			get
			{
				return this.numberOfCycles;
			}
			set
			{
				this.numberOfCycles = value;
			}
		}

		public int SettleTime
		{
			get
			{
				return this.settleTime;
			}
			set
			{
				this.settleTime = value;
			}
		}

		public byte[] Samples()
		{
			return this.substitutionData;
		}

		public byte[] SubstitutionData
		{
			set
			{
				this.substitutionData = value;
			}
		}

		public void Threshold(double value)
		{
			// Nothing in this class clears the error once it is set, so Validate returns false
			// from then on.
			var currentLevel = this.signalLevel - value;
			if (currentLevel < 0)
			{
				this.errorCode = ErrorCode.IoFormat;
				return;
			}

			this.Output.SendAttenuator(currentLevel, 1);
		}

		public void Tolerance(double value)
		{
		}

		public bool IgnoreNoise
		{
			set
			{
			}
		}

		public bool Validate(double[] p, bool isCycleComplete)
		{
			if (this.errorCode != 0) return false;

			// Samples are counted while the averager is not ready, so the count may already exceed
			// the period when it becomes ready.
			this.current += p.Length;
			if (!this.AverageMethod.IsReady())
			{
				return false;
			}

			if (this.current > this.periodSize)
			{
				this.current = 0;
				return true;
			}

			return false;
		}

		public ErrorCode LastError()
		{
			return this.errorCode;
		}

		public void Start()
		{
		}

		public double Level()
		{
			return this.signalLevel;
		}

		public void ChangeFrequency(int frequency)
		{
			double settleSamples;
			if (frequency == 0)
			{
				// A zero frequency uses only the settle time and avoids dividing by zero.
				settleSamples = this.SettleTime / 1000d;
			}
			else
			{
				// Takes the longer of the settle cycles and the settle time; 10 cycles at 100 Hz
				// (0.1 s) against 50 ms gives 0.1 s, which is 4410 samples plus CycleCount.
				settleSamples = Math.Max((double)this.SettleCycles / frequency, this.SettleTime / 1000d);
			}

			settleSamples *= 44100;
			this.periodSize = Convert.ToInt32(settleSamples);
			this.periodSize += this.AverageMethod.CycleCount();
			this.current = 0;
		}
	}
}
