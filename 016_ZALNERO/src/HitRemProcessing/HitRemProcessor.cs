/*
 * Turns blocks of samples into a windowed mean-power level. ComputeAverage high-pass filters the
 * block in place, squares each sample and scales it by a calibration factor, then runs it through
 * a moving average sized by AverageTime. It overwrites the block with the running averages.
 * Setting AverageTime or calling Reset marks a pending reset, so the next block comes back zeroed
 * with -200 and IsReady turns false until a later block passes. AverageTime must be set before
 * ComputeAverage, which throws otherwise.
 */
using System;
using ZenveNo.CommonTools.MathTools;
using ZenveNo.FilterTools;
using ZenveNo.HitRemCore;
using ZenveNo.GeneralHardware.HitRem;
using MovingAverage;
using Averaging;
using Tones;
using App.Hardware.SignalControl;
using MeasurementControls;

namespace HitRemProcessing
{
    internal class HitRemProcessor : IAverager, IToneGenerator
    {
        private static readonly OctaveFrequencies _octaveFrequencies = OctaveFrequencies.Instance;
        private int _averageTime;
        private double _averageCycles;
        private volatile bool _applyReset;
        private DoubleSimpleIirFilter _highpass;
        private double _correctionSquared;
        private MovingAverageFilter _movingAverage;
        private bool _alarmWasTriggered;
        private int _averageCyclesInt;

        public HitRemProcessor()
        {
            this._correctionSquared = 1.0;
            // One filter object with fixed coefficients is created here and reused for every
            // block.
            this._highpass = new DoubleSimpleIirFilter(FilterConvert.ConvertFromDspFormat(-0.9487051252654128, 1.947914029072907, 1.0, -2.0), FilterConvert.ConvertFromDspFormat(-0.9784288844697527, 1.977625721622098, 1.0, -2.0), 0.9634523846066144);
        }

        public void SetConfiguration(MagnumSignalControl configuration)
        {
        }

        public void ChangeFrequency(int frequency)
        {
            // no frequency dependent instrumentation.
        }

        public int CycleCount()
        {
            // Convert.ToInt32 rounds the fractional window length to the nearest integer, with
            // halves going to the even number.
            return Convert.ToInt32(this._averageCycles);
        }

        public int AverageTime
        {
            get { return this._averageTime; }
            set
            {
                this._averageTime = value;

                lock (this)
                {
                    // The window is 44.1 samples per unit of AverageTime, so 500 gives a
                    // 22050-sample window.
                    _averageCycles = this._averageTime * 44.1;

                    // A new filter starts with an empty history, so earlier averages are dropped,
                    // and the reset flag also discards the next block.
                    this._movingAverage = new MovingAverageFilter(Convert.ToInt32(_averageCycles));
                    this._applyReset = true;
                }
            }
        }

        public int AverageCycles
        {
            get { return this._averageCyclesInt; }
            set
            {
                this._averageCyclesInt = value;
            }
        }


        public double WarbleFrequency
        {
            set
            {
                // no warble component
            }
        }

        public void Correction(CorrectionCurve value)
        {
            // the calculated correction is only important
            // at the current frequency.
            // Therefore, we might as well just give it a fixed
            // correction value.
            double sum = 0;
            for (int i = 0; i < 201; i++)
            {
                sum += value.ScaledValues[i];
            }
            // The mean of the first 201 scaled values becomes one factor, applied alike at every
            // frequency.
            this._correctionSquared = sum / 201.0;
        }

        public double ComputeAverage(double[] samples)
        {
            lock (this)
            {
                if (null == this._movingAverage)
                {
                    // Average time was not set.
                    throw new System.ArgumentException();
                }

                // Filtering comes before the reset check, so the filter's history also advances
                // through a block that is then discarded.
                this._highpass.MultipleSamples(samples);

                // -200 is returned as the level of a discarded block, and its samples are zeroed.
                if (this._applyReset)
                {
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = 0.0;
                    }
                    this._applyReset = false;
                    this._alarmWasTriggered = false;
                    return -200;
                }

                double result = 0.0;
                for (int i = 0; i < samples.Length; i++)
                {
                    double s = samples[i];
                    // Each output is the mean of the last N scaled squares, with missing history
                    // counted as zero, so the level ramps up over the first N samples after a
                    // reset.
                    samples[i] = result = this._movingAverage.Update(s * s * this._correctionSquared);
                }

                if (this._applyReset)
                {
                    for (int i = 0; i < samples.Length; i++)
                    {
                        samples[i] = 0.0;
                    }
                    this._applyReset = false;

                    // These samples must be discarded.
                    // Since they are wrong.
                    this._alarmWasTriggered = false;

                    return -200;
                }

                // Ready means at least one block since the last reset has produced a real level.
                this._alarmWasTriggered = true;
                return MeasurementFactory.PowerToLevel(result);
            }
        }

        public void Accumulate()
        {

        }

        public void Reset()
        {
            lock (this)
            {
                this._applyReset = true;
            }
        }

        public bool IsReady()
        {
            // This is read without the lock, and it is false from construction until the first
            // block that is not discarded.
            return _alarmWasTriggered;
        }
    }
}
