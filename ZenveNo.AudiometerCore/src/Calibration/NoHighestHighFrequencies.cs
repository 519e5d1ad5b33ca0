/*
 * Blanks the level range of every frequency above 16000 Hz by setting all four minimum and maximum
 * levels to NaN, while keeping the signal, filter and HL-to-SPL conversion. Levels passed to
 * CorrectLevelInfo go back unchanged.
 */
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Leaves out the frequencies above 16 kHz: they get no level range, so they are not offered.
    /// </summary>
    public class NoHighestHighFrequencies : IStandardCorrection
    {
        private const int HighestFrequency = 16000;

        public CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel)
        {
            // The limit is inclusive: 16000 Hz is returned as it is, while 18000 Hz gets NaN
            // ranges.
            if (info.Frequency <= HighestFrequency)
                return info;
            return new CalibrationInfo(info.Signal, info.Frequency, info.Filter, info.HlSplConversion,
                double.NaN, double.NaN, double.NaN, double.NaN);
        }

        public LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput)
        {
            return levelInfo;
        }
    }
}
