/*
 * Mutable value holding one level for a signal type and frequency. Unlike CalibrationInfo, its
 * setters are public.
 */
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    /// <summary>A level for one signal at one frequency.</summary>
    public struct LevelInfo
    {
        /// <summary>
        /// this() zeroes the backing fields so the property setters may run.
        /// </summary>
        public LevelInfo(SignalType signalType, int frequency, double level)
            : this()
        {
            SignalType = signalType;
            Frequency = frequency;
            Level = level;
        }

        public SignalType SignalType { get; set; }

        public int Frequency { get; set; }

        public double Level { get; set; }
    }
}
