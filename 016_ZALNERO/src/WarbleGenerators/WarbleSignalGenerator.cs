/*
 * Generates fixed-length buffers of a frequency-modulated sine at 44.1 kHz and keeps the phase
 * continuous across buffers through the sample counter _startPoint. ApplyWarble sets the
 * modulation rate and depth, and Frequency sets the carrier. When the carrier has changed since
 * the last buffer, Generate crossfades from the old tone to the new one over the first 200
 * samples. Reset and AdvanceBuffers clear or move the counter.
 */
using System;
using System.Linq;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace WarbleGenerators
{
    internal class WarbleSignalGenerator : SignalGenerator
    {
        private int _startPoint;
        private int _frequency;
        private int _lastFrequency;
        private double _f;
        private double _amplitudeConstant;

        public WarbleSignalGenerator()
        {
            this._frequency = 1000;
            this.ApplyWarble(5, 5);
        }


        #region SignalGenerator override


        public override int Frequency
        {
            set
            {
                this._frequency = value;
            }
        }

        public override void ApplyWarble(double warbleFrequency, double percentWarble)
        {
            // The modulation rate is stored in radians per sample, and the depth is given in
            // percent, so 5 becomes 0.05.
            this._f = (2.0 * Math.PI) / 44100 * warbleFrequency;
            this._amplitudeConstant = percentWarble / 100;
        }

        public override double[] Generate()
        {
            double[] result = new double[BufferSize];

            // Frequency 0 returns silence and leaves _lastFrequency unchanged.
            if (this._frequency == 0)
            {
                return result;
            }

            double m = (2 * Math.PI) / 44100 * this._frequency;
            // This is the modulation index, depth times carrier over rate. At 1000 Hz, 5 percent
            // and 5 Hz it is 1000*0.05/5 = 10 radians.
            double mh = m * this._amplitudeConstant / this._f;

            int i = 0;
            // _lastFrequency starts at 0, so the first buffer after construction has no crossfade.
            if (this._lastFrequency != this._frequency && this._lastFrequency != 0)
            {
                // crossfading from the previous frequency to avoid a sharp edge in the wave.
                double phase2 = this._startPoint / (44100.0 / this._lastFrequency);
                phase2 -= Math.Floor(phase2);
                phase2 *= (44100.0 / this._frequency);
                double m2 = (2 * Math.PI) / 44100 * this._lastFrequency;

                double prevWaveWeight = 1.0;
                double nextWaveWeight = 0.0;
                double deltaWeight = 0.005 /*1/200*/;
                for (; i < 200; i++)
                {
                    double sample1 = Math.Sin(this._startPoint++ * m2 + mh * Math.Sin(this._f * this._startPoint));
                    double sample2 = Math.Sin(phase2++ * m + mh * Math.Sin(this._f * phase2));
                    // The weights step by 0.005 over 200 samples and sum to 1 throughout, giving a
                    // linear fade.
                    result[i] = prevWaveWeight * sample1 + nextWaveWeight * sample2;
                    prevWaveWeight -= deltaWeight;
                    nextWaveWeight += deltaWeight;
                }
                // The new tone continues from the rounded crossfade position.
                this._startPoint = Convert.ToInt32(phase2);
            }

            for (; i < BufferSize; i++)
            {
                result[i] = Math.Sin(this._startPoint++ * m + mh * Math.Sin(this._f * this._startPoint));
            }

            this._lastFrequency = this._frequency;
            return result;
        }

        public override void Reset()
        {
            this._startPoint = 0;
        }

        internal override void AdvanceBuffers(int numberOfFrames)
        {
            // The counter moves back by numberOfFrames whole buffers, so those sample positions
            // are generated again on later calls.
            this._startPoint -= numberOfFrames * BufferSize;
        }

        #endregion
    }
}
