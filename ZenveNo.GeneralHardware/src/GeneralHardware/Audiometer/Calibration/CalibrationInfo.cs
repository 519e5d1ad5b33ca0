/*
 * Immutable value that pairs one signal, frequency and filter with its HL-to-SPL conversion and
 * its level range in both HL and SPL. All values are fixed in the constructor because every setter
 * is private.
 */
using ZenveNo.GeneralHardware.Audiometer;

namespace ZenveNo.GeneralHardware.Audiometer.Calibration
{
    /// <summary>The calibrated range of one signal at one frequency.</summary>
    public struct CalibrationInfo
    {
        /// <summary>
        /// Chaining to this() zeroes the auto-property backing fields first, which C# struct rules
        /// require before the property setters below may run.
        /// </summary>
        public CalibrationInfo(SignalType signal, int frequency, FilterType filter, double hlSplConversion, double minLevelHL, double maxLevelHL, double minLevelSPL, double maxLevelSPL)
            : this()
        {
            Signal = signal;
            Frequency = frequency;
            Filter = filter;
            HlSplConversion = hlSplConversion;
            MinLevelHL = minLevelHL;
            MaxLevelHL = maxLevelHL;
            MinLevelSPL = minLevelSPL;
            MaxLevelSPL = maxLevelSPL;
        }

        public SignalType Signal { get; private set; }

        public int Frequency { get; private set; }

        public FilterType Filter { get; private set; }

        public double HlSplConversion { get; private set; }

        public double MinLevelHL { get; private set; }

        public double MaxLevelHL { get; private set; }

        public double MinLevelSPL { get; private set; }

        public double MaxLevelSPL { get; private set; }
    }
}
