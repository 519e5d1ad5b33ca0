/*
 * Subtracts 6 dB from the HL and SPL maxima and from each corrected level, but only for the
 * transducer group picked by the mode given at construction. Minima and the HL-to-SPL conversion
 * are left alone.
 */
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Lowers the maximum levels to what an output stage on a 3 V supply can drive: 6 dB below the
    /// standard's maxima, for the air-conduction transducers or for the bone conductor.
    /// </summary>
    public class ReducedMaxStandard : IStandardCorrection
    {
        public const int ReducedMaxStandard3VNoBone = 1;
        public const int ReducedMaxStandard3VBoneStrongAmp = 2;
        private const double Reduction = 6.0;
        /// <summary>
        /// Only ReducedMaxStandard3VBoneStrongAmp selects the bone group (B71 and BC71). Any other
        /// value, 1 included, selects every type except those two.
        /// </summary>
        private readonly int mode;

        public ReducedMaxStandard(int mode)
        {
            this.mode = mode;
        }

        public CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel)
        {
            if (!Applies(transducerType))
                return info;
            // For example, MaxLevelHL 120 and MaxLevelSPL 127 become 114 and 121.
            return new CalibrationInfo(info.Signal, info.Frequency, info.Filter, info.HlSplConversion,
                info.MinLevelHL, info.MaxLevelHL - Reduction, info.MinLevelSPL, info.MaxLevelSPL - Reduction);
        }

        public LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput)
        {
            // Applied in every LevelMode, not just dB HL.
            if (Applies(transducerType))
                levelInfo.Level -= Reduction;
            return levelInfo;
        }

        private bool Applies(TransducerType transducerType)
        {
            bool bone = transducerType == TransducerType.B71 || transducerType == TransducerType.BC71;
            return mode == ReducedMaxStandard3VBoneStrongAmp ? bone : !bone;
        }
    }
}
