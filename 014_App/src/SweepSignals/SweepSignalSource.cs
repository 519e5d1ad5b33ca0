/*
 * Synthesizes a test tone as 65536 precomputed samples that sum equal-amplitude sines at every
 * table frequency from 100 Hz to 10 kHz. It plays them in a loop as identical left and right
 * 16-bit samples. The constructor fills the table once, and the playback delegate walks it with
 * the theta cursor, which Reset sets back to zero. GetLevel reports the table's RMS for either
 * channel, gain is fixed at 1.0 and no spectra are provided.
 */
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenveNo.HitRemCore;
using System.IO;
using SampleSequencing;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace SweepSignals
{
    /// <summary>
    /// A HitRem sound generator, which generates octave based sinus wave.
    /// </summary>
    class SweepSignalSource : AudioSource
    {
        #region [ Variables ]

        private readonly OctaveFrequencies frequencies = OctaveFrequencies.Instance;

        /// <summary>
        /// Read cursor into buffer, in samples; also the starting phase used when the table is
        /// computed.
        /// </summary>
        private int theta = 0;

        private double[] buffer;

        private double[][] sinusTable;

        private double rms = 0;
        #endregion

        #region [ Construction ]

        /// <summary>
        /// Constructs a SweepSignalSource.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SweepSignalSource()
        {
            buffer = new double[65536]; //512 * 8 * 16 = 65536

            sinusTable = new double[201][];

            CalculateBuffer(buffer.Length, 0);
        }
        #endregion

        #region [ Methods ]

        /// <summary>
        /// Resets the generator back to its initial state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            theta = 0;
        }
        #endregion

        #region [ AudioSource ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double GetLevel(SignalType signal)
        {
            return rms;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double GetGain(SignalType signal)
        {
            return 1.0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override RequestSoundDelegate GetSoundRequest()
        {
            return new RequestSoundDelegate(BufferRequestNonSmooth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double[] GetSamples(SignalType signal)
        {
            return null;
        }
        #endregion

        #region [ Helpers ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CalculateBuffer(int length, int theta)
        {
            int samples = length;
            if (length != buffer.Length)
            {
                buffer = new double[length];
            }

            for (int i = 0; i < samples; i++)
            {
                buffer[i] = 0.0;
            }

            // At resolution 3 both frequencies sit on the table exactly, 100 Hz at index 16 and
            // 10000 Hz at index 176, so count is 161 and the loop below uses every index between
            // them, not only third-octave ones.
            int from = frequencies.FindClosestIndex(100, 3);
            int to = frequencies.FindClosestIndex(10000, 3);

            double count = (to - from) + 1;
            int th = theta;

            for (int i = from; i <= to; i++)
            {
                // Phase advance per sample at 44100 samples per second, e.g. 100 Hz gives 100 /
                // 44100 × 2π ≈ 0.01425 rad.
                double step = frequencies[i] / 44100.0 * 2.0 * Math.PI;

                th = this.theta;
                for (int j = 0; j < samples; j++)
                {
                    // Each of the 161 sines peaks at 32767 / 161, so their sum stays within short
                    // range for the cast in BufferRequestNonSmooth.
                    buffer[j] += ((double)short.MaxValue *
                        Math.Sin(th * step) / count);
                    th++;
                }
            }

            long total = 0;
            for (int i = 0; i < samples; i++)
            {
                // Each square is truncated to long before summing and the mean is integer-divided,
                // so rms can fall slightly below the exact value.
                total += (long)(buffer[i] * buffer[i]);
            }

            rms = Math.Sqrt(total / samples);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BufferRequestNonSmooth(byte[] buffer)
        {
            // Four bytes per frame; bytes beyond whole frames are left unchanged.
            int samples = buffer.Length / 4;

            BinaryWriter bw = new BinaryWriter(new MemoryStream(buffer));

            for (int i = 0; i < samples; i++)
            {
                short sample = (short)this.buffer[theta];

                bw.Write(sample); // left
                bw.Write(sample); // right.

                theta++;
            }

            // The cursor wraps only when a request ends exactly at the table end, so request frame
            // counts must divide 65536 evenly, e.g. 4096-byte buffers give 1024 frames and 64
            // requests per cycle.
            if (theta == this.buffer.Length)
            {
                theta = 0;
            }
        }
        #endregion

    }
}
