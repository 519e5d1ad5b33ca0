/*
 * Generates two simulated 512-point spectra: a fixed baseline per channel, fresh noisy frames
 * drawn around it on each UpdateSmoothing call, and running averages of those frames. The Notify
 * methods hand either the averaged or the noisy pair to a delegate, directly or after octave
 * smoothing and interpolation at given frequencies. The noisy arrays hold only zeros until
 * UpdateSmoothing has run once.
 */
using System;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.CommonTools.MathTools;
using ZenveNo.HitRemCore;
using ZenveNo.HitRemCore.Simulation;

namespace SignalSimulation
{
    class SignalSimulator
    {
        readonly Random Rand;
        readonly int AveragingCount;
        double[] _data1;
        double[] _data2;
        double[] _dataSim1;
        double[] _dataSim2;
        double[] _dataRaw1;
        double[] _dataRaw2;

        public SignalSimulator(double level, double range, int averagingCount)
        {

            _data1 = new double[512];
            _data2 = new double[512];
            _dataSim1 = new double[512];
            _dataSim2 = new double[512];
            _dataRaw1 = new double[512];
            _dataRaw2 = new double[512];

            AveragingCount = averagingCount;

            // Seed taken from the current time, so simulators created at different moments produce
            // different sequences.
            Rand = new Random((int)DateTime.Now.ToBinary());

            // Only the averaged first channel gets level at index 0. _dataSim1[0], _data2[0] and
            // both raw arrays keep 0 there.
            _data1[0] = level;
            _dataSim2[0] = level + range - 30.0;
            for (int i = 1; i < 512; i++)
            {
                // Channel 1 stays near level - 30 with jitter of up to 1. Channel 2 is a random
                // walk starting at level + range - 30 and moving up to 2 per point.
                _dataSim1[i] = level - 30.0 + Rand_Double(-1, 1);
                _dataSim2[i] = _dataSim2[i - 1] + Rand_Double(-2, 2);

                _data1[i] = _dataSim1[i];
                _data2[i] = _dataSim2[i];
            }


        }

        public void UpdateSmoothing(int avg)
        {
            double coeff;

            // avg is the caller's frame count. The new frame weighs 1/(avg+1) until avg passes
            // AveragingCount, then stays at 1/(AveragingCount+1), e.g. AveragingCount 10 gives
            // 1/11 from then on.
            if (avg > AveragingCount)
                coeff = 1.0 / (AveragingCount + 1);
            else
                coeff = 1.0 / (avg + 1);

            for (int i = 0; i < 512; i++)
            {
                _dataRaw1[i] = _dataSim1[i] + Rand_Double(-5, 5);
                _dataRaw2[i] = _dataSim2[i] + Rand_Double(-5, 5);

                _data1[i] = _data1[i] * (1 - coeff) + _dataRaw1[i] * coeff;
                _data2[i] = _data2[i] * (1 - coeff) + _dataRaw2[i] * coeff;
            }

        }

        private double Rand_Double(double min, double max)
        {
            // Uniform value in [min, max), since Random.NextDouble returns a value in [0, 1).
            return Rand.NextDouble() * (max - min) + min;
        }

        public void NotifySmoothed(FftMeasurementDelegate output)
        {
            if (output != null)
                output(_data1, _data2);
        }

        public void NotifyNoisy(FftMeasurementDelegate output)
        {
            if (output != null)
                output(_dataRaw1, _dataRaw2);
        }

        public void NotifySmoothedInterpolated(FftMeasurementDelegate output, double[] CorrCurveFreqs)
        {
            if (output != null)
            {
                double[] result1 = CorrectFftSmoothing(_data1, CorrCurveFreqs);
                double[] result2 = CorrectFftSmoothing(_data2, CorrCurveFreqs);
                output(result1, result2);
            }
        }

        public void NotifyNoisyInterpolated(FftMeasurementDelegate output, double[] CorrCurveFreqs)
        {
            if (output != null)
            {
                double[] result1 = CorrectFftSmoothing(_dataRaw1, CorrCurveFreqs);
                double[] result2 = CorrectFftSmoothing(_dataRaw2, CorrCurveFreqs);
                output(result1, result2);
            }
        }

        double[] CorrectFftSmoothing(double[] Input, double[] Keys)
        {
            double[] Input2 = Smoothing.SmoothFftOctave(Input);
            // The step matches the FrequencyStep of the FFT measurement. The result has one value
            // per entry of Keys, read from the interpolation at that frequency.
            Interpolation Interp = new Interpolation(43.06640625, Input2, 1);
            double[] res = new double[Keys.Length];
            for (int i = 0; i < Keys.Length; i++)
            {
                double x = Keys[i];
                res[i] = Interp[x];
            }

            return res;
        }

    }
}
