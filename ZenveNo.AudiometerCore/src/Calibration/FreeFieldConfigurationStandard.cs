using System.Xml;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The free-field reference levels of the standard are for listening with both ears; listening
    /// with one ear needs the standard's monaural correction on top.
    /// </summary>
    public class FreeFieldConfigurationStandard : IStandardCorrection
    {
        private readonly XmlDocument document;

        public FreeFieldConfigurationStandard(XmlDocument document)
        {
            this.document = document;
        }

        /// <summary>
        /// The signal whose calibration a presented signal uses: pulsed and switched tones use the
        /// pure tone's, modulated tones the warble tone's.
        /// </summary>
        public static SignalType GetCalibrationSignal(SignalType signal)
        {
            switch (signal)
            {
                case SignalType.PULSE:
                case SignalType.PULSED_PT:
                case SignalType.PULSED_PT_PAIR:
                case SignalType.PureToneContinuous:
                    return SignalType.Tone;
                case SignalType.WarbleTone:
                case SignalType.FrequencyModulatedTone:
                    return SignalType.WarbleTone;
                case SignalType.Noise:
                    return SignalType.WhiteNoise;
                default:
                    // Speech from an input or a wave file has the speech calibration.
                    return SignalMapping.IsExternal(signal) ? SignalType.Speech : signal;
            }
        }

        public CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel)
        {
            double correction = GetCorrection(transducerType, freeFieldMode);
            if (correction == 0.0)
                return info;
            return new CalibrationInfo(info.Signal, info.Frequency, info.Filter, info.HlSplConversion + correction,
                info.MinLevelHL - correction, info.MaxLevelHL - correction, info.MinLevelSPL, info.MaxLevelSPL);
        }

        public LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput)
        {
            if (mode == LevelMode.Db_HL)
                levelInfo.Level -= GetCorrection(transducerType, freeFieldMode);
            return levelInfo;
        }

        private double GetCorrection(TransducerType transducerType, FreeFieldMode freeFieldMode)
        {
            if (freeFieldMode != FreeFieldMode.Monaural)
                return 0.0;
            XmlElement correction = XmlHelper.SelectSingleNode(document.DocumentElement,
                string.Format("FreeFieldCorrection[@mode='{0}' and @type='{1}']", freeFieldMode, transducerType));
            return correction == null ? 0.0 : XmlHelper.ReadValue(correction, "@value", 0.0);
        }
    }
}
