/*
 * Generates a sine tone at a fixed 44100 Hz sample rate. The time field counts samples and
 * persists across buffers, so consecutive calls continue the wave. After a Frequency change, the
 * next buffer crossfades over 100 samples into the new tone, which starts at the same fraction of
 * a cycle. GetPhase, SetPhase, Reset and AdvanceBuffers all read or move that sample counter.
 */
using System;
using ZALNERO.Magnum.Hardware.MagnumHardwareControl.SignalGenerators;

namespace SineGenerators
{
    class SineGenerator : SignalGenerator
    {
        private const double SampleRate = 44100d;
        private const double PhaseStep = (2 * Math.PI) / SampleRate;

        private double time;
        private int curFrequency;
        private int frequency = 1000;

        public override int Frequency
        {
            set
            {
                frequency = value;
            }
        }

        public override double[] Generate()
        {
            lock (this)
            {
                var sinWaveTmp = new double[BufferSize];
                int i = 0;
                var factor = PhaseStep * frequency;

                if (curFrequency != frequency && curFrequency != 0)
                {
                    // Starts the new tone at the phase the previous tone had reached
                    var newTime = time / (SampleRate / curFrequency);
                    // Example: at 1000 Hz a period is 44.1 samples, so time 110.25 is 2.5 cycles.
                    // Its fraction, 0.5, times the 88.2-sample period of 500 Hz gives newTime
                    // 44.1, again half a cycle.
                    newTime -= Math.Floor(newTime);
                    newTime *= SampleRate / frequency;

                    var previousFactor = PhaseStep * curFrequency;
                    double fadeOut = 1;
                    double fadeIn = 0;
                    const double fadeStep = 0.01;

                    // Crossfades from the previous tone to the new tone
                    for (; i < 100; i++)
                    {
                        var previousSample = Math.Sin(previousFactor * time++);
                        var newSample = Math.Sin(factor * newTime++);
                        // fadeOut falls and fadeIn rises by 0.01 per sample, so the two weights
                        // add to 1 and reach 0.01 and 0.99 on sample 99. The loop below then
                        // continues from i = 100.
                        sinWaveTmp[i] = fadeOut * previousSample + fadeIn * newSample;
                        fadeOut -= fadeStep;
                        fadeIn += fadeStep;
                    }

                    time = newTime;
                }

                for (; i < BufferSize; i++)
                {
                    sinWaveTmp[i] = Math.Sin(factor * time++);
                }

                // Recording the frequency limits the crossfade to the first buffer after a change.
                // On the very first call curFrequency is 0, so no crossfade happens.
                curFrequency = frequency;

                return sinWaveTmp;
            }
        }

        public double GetPhase() => time;

        public void SetPhase(double value)
        {
            time = value;
        }

        public override void Reset()
        {
            time = 0d;
        }

        /// <summary>
        /// This is necessary to keep the signal smooth when the samplingrate changes.
        /// </summary>
        /// <param name="bufferCount"></param>
        internal override void AdvanceBuffers(int bufferCount)
        {
            time -= bufferCount * BufferSize;
        }
    }
}
