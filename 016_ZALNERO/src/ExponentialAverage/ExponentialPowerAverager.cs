/*
 * Keeps an exponentially weighted running mean of squared, calibration-scaled samples and reports
 * it as a level. Process feeds each block through the one-pole recursion, and can also copy every
 * intermediate mean into a second array. GetLevel converts the current mean through PowerToLevel,
 * and ResetPower sets it back to zero. SetCalibration replaces the scale factor with the mean of
 * 201 curve values. Process and ResetPower lock on the instance; GetLevel and SetCalibration do
 * not.
 */
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HitRemCore;
using MeasurementControls;

namespace ExponentialAverage
{
    internal class ExponentialPowerAverager
    {
        private readonly double _invSamples;
        private readonly double _invSamples2;
        private double _correctionSquared;
        private double _rmsValue;
        private int _frequency;

        public ExponentialPowerAverager()
        {
            this._correctionSquared = 1.0;
            // Each new sample gets a weight of 1/12000, so after a step change the mean closes on
            // the new value with a time constant of about 12000 samples.
            this._invSamples = 1.0 / 12000.0;
            this._invSamples2 = 1.0 - this._invSamples;
            this._rmsValue = 0.0;
            this.SetFrequency(-1);
        }

        public ExponentialPowerAverager(int frequency)
            : this()
        {
            this.SetFrequency(frequency);
        }


        public int GetFrequency()
        {
            return this._frequency;
        }

        public void SetFrequency(int frequency)
        {
            this._frequency = frequency;
        }


        public double GetLevel()
        {
            return MeasurementFactory.PowerToLevel(this._rmsValue);
        }


        public void SetCalibration(CorrectionCurve value)
        {
            double correction = 0.0;
            for (int i = 0; i < 201; i++)
            {
                correction += value.ScaledValues[i];
            }
            // This is the mean of the first 201 scaled values, so the curve must hold at least 201
            // entries. For example, if all of them are 2.0 the factor is 2.0.
            this._correctionSquared = correction / 201;
        }

        public void Process(double[] data, double[] inData)
        {
            lock (this)
            {
                // When inData is given, it receives the running mean after every sample and must
                // be at least as long as data.
                if (null != inData)
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        double d = data[i];
                        // Worked example: with a mean of 0, d = 1 and a correction of 1, the new
                        // mean is 1/12000, and the old mean keeps 11999/12000 of its weight.
                        inData[i] = this._rmsValue = this._invSamples * d * d * this._correctionSquared + this._invSamples2 * this._rmsValue;
                    }
                }
                else
                {
                    for (int i = 0; i < data.Length; i++)
                    {
                        double d = data[i];
                        this._rmsValue = this._invSamples * d * d * this._correctionSquared + this._invSamples2 * this._rmsValue;
                    }
                }
            }
        }

        public void ResetPower()
        {
            lock (this)
            {
                this._rmsValue = 0.0;
            }
        }
    }
}
