/*
 * Plays a fixed block of 16-bit stereo PCM bytes and reports per-channel level, gain and spectra
 * derived from it. The constructor measures the RMS and peak of each channel once. It takes the
 * spectra from the histogram bytes, or it averages spectra over the sound itself through the same
 * delegate that serves playback; this fallback runs when no histogram bytes are given or they load
 * as null. The playback delegate reads successive bytes from one shared stream position. Reset
 * rewinds that position, so the constructor ends with it after any spectrum pass that may have
 * read from the stream.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenveNo.GeneralHardware.HitRem;
using ZenveNo.HardwareControl.Hardware;
using System.IO;

using ZenveNo.Logic.Tools.IO;
using SampleSequencing;
using Spectrum;
using Audio.Hrtf;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace RecordedSignals
{
    /// <summary>
    /// A HitRem sound generator, which generates both its output and histograms from a circular buffer.
    /// </summary>
    class RecordedSignalSource : AudioSource
    {
        #region [ Variables ]
        /// <summary>
        /// Circular stream for the output.
        /// </summary>
        private CircularStream output;
        /// <summary>
        /// Raw sound data for the output.
        /// </summary>
        private readonly byte[] soundStream;
        /// <summary>
        /// Per-channel RMS of the samples, index 0 left and 1 right, returned by GetLevel.
        /// </summary>
        private double[] measureInputLimiter = new double[2];
        /// <summary>
        /// Per-channel gain that would scale that channel's peak up to short.MaxValue, returned by
        /// GetGain.
        /// </summary>
        private double[] digitalLimiter = new double[2];
        /// <summary>
        /// Left and right spectra at indices 0 and 1, returned by GetSamples.
        /// </summary>
        private readonly double[][] histograms;
        #endregion

        #region [ Construction ]

        /// <summary>
        /// Constructs a RecordedSignalSource.
        /// </summary>
        /// <param name="soundStream"></param>
        /// <param name="histogramStream"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RecordedSignalSource(byte[] soundStream, byte[] histogramStream)
        {
            // The field must be set before InitializeDigitalLimiter, which reads it, and output
            // must exist before GetSoundRequest is used for the fallback spectra.
            this.soundStream = soundStream;

            output = new CircularStream(new MemoryStream(soundStream));

            
            InitializeDigitalLimiter();
            
            if (histogramStream != null)
            {
                histograms = HrtfSource.LoadImpulseResponses(new MemoryStream(histogramStream));
                if (histograms == null)
                {
                    // soundStream.Length / 2 / 2 is the number of stereo frames: two bytes per
                    // sample and two channels per frame, so 400 bytes give 100 frames.
                    histograms = SpectrumAnalyzer.AverageSpectra(GetSoundRequest(), (int)(soundStream.Length / 2 / 2));
                }
            }
            else
            {
                histograms = SpectrumAnalyzer.AverageSpectra(GetSoundRequest(), (int)(soundStream.Length / 2 / 2));
            }
            
            Reset();
        }
        #endregion

        #region [ Methods ]

        /// <summary>
        /// Resets the generator back to its initial state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Reset()
        {
            output.Position = 0;
        }
        #endregion

        #region [ AudioSource ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double GetLevel(SignalType signal)
        {
            // Only Left and Right are served; any other SignalType throws ArgumentException, here
            // and in GetGain and GetSamples.
            switch (signal)
            {
                case SignalType.Left:
                    return measureInputLimiter[0];

                case SignalType.Right:
                    return measureInputLimiter[1];

                default:

                    throw new ArgumentException("Unexpected value!");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double GetGain(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.Left:
                    return digitalLimiter[0];

                case SignalType.Right:
                    return digitalLimiter[1];

                default:

                    throw new ArgumentException("Unexpected value!");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override RequestSoundDelegate GetSoundRequest()
        {
            return new RequestSoundDelegate(BufferRequestNonSmooth);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override double[] GetSamples(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.Left:

                    return histograms[0];

                case SignalType.Right:

                    return histograms[1];

                default:

                    throw new ArgumentException("Unexpected value!");
            }
        }
        #endregion

        #region [ Helpers ]

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeDigitalLimiter()
        {
            measureInputLimiter[0] = 0;
            measureInputLimiter[1] = 0;
            digitalLimiter[0] = 0;
            digitalLimiter[1] = 0;
            BinaryReader br = new BinaryReader(new MemoryStream(soundStream));
            // Four bytes per frame, left Int16 then right Int16, read little-endian by
            // BinaryReader; trailing bytes short of a whole frame are ignored.
            int samples = soundStream.Length / 4;

            long totalLeft = 0;
            long totalRight = 0;
            long maximumLeft = 0;
            long maximumRight = 0;

            for (int i = 0; i < samples; i++)
            {
                // Widening to long before Math.Abs lets -32768 become 32768, where Math.Abs on a
                // short of that value would throw OverflowException.
                long left = Math.Abs((long)br.ReadInt16());
                long right = Math.Abs((long)br.ReadInt16());

                // Silent frames add nothing to the sums but still count in the samples divisor.
                if (left != 0 || right != 0)
                {
                    totalLeft += (left * left);
                    totalRight += (right * right);

                    if (left > maximumLeft)
                    {
                        maximumLeft = left;
                    }
                    if (right > maximumRight)
                    {
                        maximumRight = right;
                    }
                }
            }

            // Integer division truncates the mean square before the root, e.g. one frame with left
            // 3 gives sqrt(9 / 1) = 3; an empty buffer makes samples zero and this long division
            // throws DivideByZeroException.
            measureInputLimiter[0] = Math.Sqrt(totalLeft / samples);
            measureInputLimiter[1] = Math.Sqrt(totalRight / samples);
            // A left peak of 3 gives 32767 / 3 ≈ 10922.3; an all-zero channel divides by 0.0 and
            // yields positive infinity.
            digitalLimiter[0] = short.MaxValue / (double)maximumLeft;
            digitalLimiter[1] = short.MaxValue / (double)maximumRight;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BufferRequestNonSmooth(byte[] buffer)
        {
            // Fills the caller's buffer from the shared position of output; the byte count that
            // Read returns is not checked.
            output.Read(buffer, 0, buffer.Length);
        }

        #endregion
    }
}
