/*
 * Implements the AudioSource overrides by forwarding each one to the calibration source's own
 * methods: level to RMS level, gain to calibration factor, the sound request to a writer, and
 * samples to its buffer.
 */
using ZenveNo.HardwareControl.Hardware;
using SignalType = ZenveNo.GeneralHardware.HitRem.SignalType;

namespace SignalSynthesis
{
    partial class CalibrationSignalSource
    {
        /// <summary>The generated test signals. The technical calibration signal is the pink noise.</summary>
        internal enum SignalKind
        {
            PINK_NOISE,
            WHITE_NOISE,
            /// <summary>
            /// An alias, so Technical and PINK_NOISE are the same value, 0, and compare equal.
            /// </summary>
            Technical = PINK_NOISE,
        }

        public override double GetLevel(SignalType signal)
        {
            return GetRmsLevel(signal);
        }

        public override double GetGain(SignalType signal)
        {
            return GetCalibrationFactor(signal);
        }

        public override RequestSoundDelegate GetSoundRequest()
        {
            return CreateSoundWriter();
        }

        public override double[] GetSamples(SignalType signal)
        {
            return GetBuffer(signal);
        }
    }
}
