/*
 * Sets a channel's output gain from a calibration table and counts incoming samples until a
 * settling window has passed. ChangeFrequency works out the window from SettleTime and
 * SettleCycles and resets the counter, and it holds a lock on this object while doing so. Validate
 * adds each block's length and reports completion once the count passes the window plus the
 * averager's cycle count. The gain is the table level for the current signal type and frequency
 * minus the reference level.
 */
using System;
using App.Calibration;
using App.Hardware.SignalControl;
using Averaging;
using MagnumOutputs;
using Sampling;
using Tones;
using ErrorCode = ZenveNo.GeneralHardware.HitRem.ErrorCode;

namespace SettlingLevel
{
    internal class SettlingControl : ISampler, IToneGenerator
    {
        private readonly ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl _Hardware;
        private readonly MagnumSignalControl _ReferenceGenerator;

        private int _MaxSamples;
        private int _SamplesCount;

        private readonly CalibrationTable _Generator;
        private ErrorCode _ErrorCode;
        private IAverager _AverageMethod;
        private MagnumOutputChannel _Output;
        private int _SettleTime;
        private int _SettleCycles;
        private double _ReferenceLevel;

        public SettlingControl(
            ZALNERO.Magnum.Hardware.MagnumHardwareControl.HardwareControl hardware,
            MagnumSignalControl referenceGenerator)
        {
            this._Generator = new CalibrationTable();
            this._Hardware = hardware;
            this._ReferenceGenerator = referenceGenerator;
        }

        public IAverager AverageMethod
        {
            get
            {
                return this._AverageMethod;
            }
            set
            {
                this._AverageMethod = value;
            }
        }

        public MagnumOutputChannel Output
        {
            get
            {
                return this._Output;
            }
            set
            {
                this._Output = value;
            }
        }

        public int SettleTime
        {
            get
            {
                return this._SettleTime;
            }
            set
            {
                this._SettleTime = value;
            }
        }

        public int SettleCycles
        {
            get
            {
                return this._SettleCycles;
            }
            set
            {
                this._SettleCycles = value;
            }
        }

        public void Threshold(double level)
        {
            this._ReferenceLevel = level;
        }

        public double GetReferenceLevel()
        {
            return this._ReferenceLevel;
        }

        /// <summary>
        /// Tolerance and IgnoreNoise are accepted to satisfy the sampler contract but have no
        /// effect on this class.
        /// </summary>
        public void Tolerance(double value)
        {
        }

        public bool IgnoreNoise
        {
            set { }
        }

        public byte[] Samples()
        {
            return this._Generator.MixerResultsStore;
        }

        public byte[] SubstitutionData
        {
            set
            {
                this._Generator.MixerResultsStore = value;
            }
        }

        /// <summary>
        /// Reapplies the gain for the generator's current frequency on every block. AverageMethod
        /// must be set before this is called.
        /// </summary>
        public bool Validate(double[] data, bool newValue)
        {
            this._SamplesCount += data.Length;
            if (!this.DoChangeFrequency(this._ReferenceGenerator.Frequency))
                return false;
            return this._SamplesCount > this._MaxSamples + this.AverageMethod.CycleCount();
        }

        public ErrorCode LastError()
        {
            return this._ErrorCode;
        }

        public void Start()
        {
            this.DoChangeFrequency(this._ReferenceGenerator.Frequency);
        }

        public double Level()
        {
            return this._Generator[this._ReferenceGenerator.SignalType, this._ReferenceGenerator.Frequency];
        }

        /// <summary>
        /// Takes the longer of SettleCycles periods and SettleTime milliseconds at 44100 samples
        /// per second. Example: 10 cycles at 1000 Hz is 0.01 s and 200 ms is 0.2 s, so the result
        /// is 0.2 × 44100 = 8820 samples. A frequency of 0 uses only the time.
        /// </summary>
        private void ComputeSamplesCount(int frequency)
        {
            double seconds;
            if (frequency != 0)
                seconds = Math.Max((double)this.SettleCycles / frequency, this.SettleTime / 1000d);
            else
                seconds = this.SettleTime / 1000d;
            double samples = seconds * 44100;
            this._MaxSamples = Convert.ToInt32(samples);
        }

        public void ChangeFrequency(int frequency)
        {
            lock (this)
            {
                this.ComputeSamplesCount(frequency);
                // Starts the count below zero by 4096 plus the hardware delay, so samples still in
                // flight are not counted. Example: a delay of 500 gives −4596, so more than 13416
                // samples plus the averager's cycle count are needed when the window is 8820.
                this._SamplesCount = -4096 - this._Hardware.GetTotalDelay();
                this.DoChangeFrequency(frequency);
            }
        }

        bool DoChangeFrequency(int frequency)
        {
            // Example: a table level of 100 and a reference of 90 set the output gain to 10 dB.
            double level = this._Generator[this._ReferenceGenerator.SignalType, frequency] - this.GetReferenceLevel();
            this.Output.SetOutputGainDb(level);
            return true;
        }
    }
}
