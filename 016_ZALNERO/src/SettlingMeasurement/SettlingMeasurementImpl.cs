/*
 * Sets the output attenuator to the signal level minus a threshold and tells the sampler when
 * enough samples have passed since the last threshold or frequency change. That means the settle
 * time plus one averaging cycle. The sample counter restarts at minus the hardware's primary
 * delay, so delayed samples are not counted. A threshold above the level sets an error that makes
 * Validate fail until a later Threshold call clears it.
 */
using System;
using Averaging;
using ZenveNo.GeneralHardware.HitRem;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl;
using MagnumOutputs;
using Sampling;
using Tones;

namespace SettlingMeasurement
{
	internal class SettlingMeasurementImpl : ISampler, IToneGenerator
	{
		private readonly HardwareControl hardwareControl;

		/// <summary>
		/// Settle time in samples at 44100 Hz; stays zero until ChangeFrequency is called.
		/// </summary>
		private int settleSamples;
		private int count;

		private double signalLevel;
		private double threshold;

		private ErrorCode errorCode;

		private IAverager averageMethod;
		private MagnumOutputChannel output;

		private int settleTime;
		private int settleCycles;

		private byte[] substitutionData;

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

        public int SettleCycles
        {
            get
            {
                return this.settleCycles;
            }
            set
            {
                this.settleCycles = value;
            }
        }

		public double GetInput()
		{
			// Returns the stored threshold, not a measured input.
			return this.threshold;
		}

		public void Threshold(double value)
		{
			this.threshold = value;
			// With level 100 and threshold 30 the attenuator gets 70; a threshold of 110 gives
			// -10, which sets the error and leaves the attenuator unchanged.
			var currentLevel = this.signalLevel - this.threshold;
			if (currentLevel < 0)
			{
				this.errorCode = ErrorCode.IoFormat;
				return;
			}

			this.errorCode = 0;

			this.Output.SendAttenuator(currentLevel, 1);

			// Restarts counting so the settle time is measured from the new attenuation.
			this.count = -this.hardwareControl.GetPrimaryDelay();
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
        
        public bool Validate(double[] p, bool isCycleComplete)
		{
			if (this.errorCode != 0) return false;

			// With a primary delay of 512 and a settle time of 100 ms (4410 samples), more than
			// 4922 samples plus CycleCount must arrive after the reset.
			this.count += p.Length;

			return this.count > this.settleSamples + this.AverageMethod.CycleCount();
		}

		public ErrorCode LastError()
		{
			return this.errorCode;
		}

		public SettlingMeasurementImpl(HardwareControl parent, double level)
		{
			this.hardwareControl = parent;
			this.signalLevel = level;
		}

		public void Start()
		{
			// Before any Threshold call the stored threshold is 0, so the full signal level is
			// sent.
			this.Output.SendAttenuator(this.signalLevel - this.threshold, 1);
		}

		public double Level()
		{
			return this.signalLevel;
		}

		private void UpdateSettleSamples(int frequency)
		{
			// The frequency argument is not used; 50 ms gives 2205 samples.
			double samples = 44100 * this.SettleTime / 1000d;
			this.settleSamples = Convert.ToInt32(samples);
		}

        public void ChangeFrequency(int frequency)
        {
            lock (this)
            {
                this.UpdateSettleSamples(frequency);
                this.count = -this.hardwareControl.GetPrimaryDelay();
            }
        }
    }
}
