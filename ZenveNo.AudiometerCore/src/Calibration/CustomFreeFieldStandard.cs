/*
 * Holds user-set maximum levels for a single transducer type and applies them as a standard
 * correction. While Active and asked about that type, a matching maximum replaces the maximum SPL
 * and HL of a calibration or level entry, and anything unmatched passes through unchanged. Levels
 * come from SetMaximumLevels or from calibration XML through Load and Import, and Save writes them
 * back. The speech reserved range is held here too and is handed out only under the same rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Maximum levels that the user sets for one transducer type. While active they replace the
    /// standard's maxima for that type.
    /// </summary>
    public class CustomFreeFieldStandard : IStandardCorrection, ICustomStandard, ICalibrationNode, ICalibrationStandard
    {
        private const int DefaultSpeechReservedRange = 9;
        private TransducerType transducerType = TransducerType.None;
        private List<LevelInfo> maximumLevels = new List<LevelInfo>();
        private int speechReservedRange = DefaultSpeechReservedRange;

        public CustomFreeFieldStandard()
        {
            XPath = "CustomStandard";
        }

        public bool Active { get; set; }

        /// <summary>
        /// Setting levels does not change Active, so they take effect only once the standard is
        /// active.
        /// </summary>
        public void SetMaximumLevels(TransducerType transducerType, IEnumerable<LevelInfo> maximumLevels)
        {
            // Levels are kept for one transducer type only.
            if (this.transducerType != transducerType)
            {
                this.maximumLevels = new List<LevelInfo>();
                this.transducerType = transducerType;
            }
            foreach (LevelInfo level in maximumLevels)
            {
                // Within one type, a level replaces any with the same signal and frequency: with
                // (Tone, 1000, 90) kept, setting (Tone, 1000, 95) and (Tone, 2000, 100) leaves
                // just those two.
                this.maximumLevels.RemoveAll(l => l.SignalType == level.SignalType && l.Frequency == level.Frequency);
                this.maximumLevels.Add(level);
            }
        }

        public IEnumerable<LevelInfo> GetMaxLevels(TransducerType transducerType)
        {
            // A copy is returned, so callers cannot change the stored list.
            return LevelsAvailable(transducerType) ? maximumLevels.ToList() : new List<LevelInfo>();
        }

        public int GetSpeechReservedRange(TransducerType transducerType)
        {
            // When the standard is inactive or the type differs, the default of 9 is given instead
            // of the stored range.
            return LevelsAvailable(transducerType) ? speechReservedRange : DefaultSpeechReservedRange;
        }

        private bool LevelsAvailable(TransducerType transducerType)
        {
            return Active && this.transducerType == transducerType;
        }

        private double GetMaxSpl(SignalType signal, int frequency)
        {
            SignalType calibrationSignal = FreeFieldConfigurationStandard.GetCalibrationSignal(signal);
            // The first match in list order wins, so a frequency-0 entry placed before a specific
            // one shadows it; NaN means no match.
            foreach (LevelInfo level in maximumLevels)
                if (level.SignalType == calibrationSignal && (level.Frequency == frequency || level.Frequency == 0))
                    return level.Level;
            return double.NaN;
        }

        public CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel)
        {
            if (!LevelsAvailable(transducerType))
                return info;
            double maxSpl = GetMaxSpl(info.Signal, info.Frequency);
            if (double.IsNaN(maxSpl))
                return info;
            // The minimum levels and the conversion are kept, and the maximum HL is rounded down:
            // a maximum of 95.5 dB SPL with a conversion of 7.5 gives 88 dB HL. The custom maximum
            // takes the place of the SPL maximum computed from the standard.
            return new CalibrationInfo(info.Signal, info.Frequency, info.Filter, info.HlSplConversion,
                info.MinLevelHL, Math.Floor(maxSpl - info.HlSplConversion), info.MinLevelSPL, maxSpl);
        }

        public LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput)
        {
            if (!LevelsAvailable(transducerType))
                return levelInfo;
            // With a maximum of 100 dB SPL and a conversion of 12.5, HL mode gives 87; any other
            // mode gives the SPL value of 100 unchanged.
            double maxSpl = GetMaxSpl(levelInfo.SignalType, levelInfo.Frequency);
            if (double.IsNaN(maxSpl))
                return levelInfo;
            // In HL mode presentationLevel is the HL to SPL conversion of the point.
            return new LevelInfo(levelInfo.SignalType, levelInfo.Frequency,
                mode == LevelMode.Db_HL ? Math.Floor(maxSpl - presentationLevel) : maxSpl);
        }

        public string XPath { get; set; }

        public ImportExportOption Options
        {
            get { return ImportExportOption.CustomStandard; }
        }

        public void Load(XmlElement element)
        {
            // Resetting first means that a stored element without the Active or type attribute
            // loads as inactive with no type.
            Active = false;
            transducerType = TransducerType.None;
            maximumLevels = new List<LevelInfo>();
            speechReservedRange = DefaultSpeechReservedRange;
            Import(element, ImportExportOption.All);
        }

        public void Save(XmlElement element)
        {
            // RemoveAll clears both attributes and children, so nothing from an earlier save
            // remains.
            element.RemoveAll();
            element.SetAttribute("Active", XmlConvert.ToString(Active));
            element.SetAttribute("type", transducerType.ToString());
            XmlHelper.AddElement(element, "SpeechReservedRange", XmlConvert.ToString(speechReservedRange));
            foreach (LevelInfo level in maximumLevels)
            {
                XmlElement node = XmlHelper.AddElement(element, "Level", XmlConvert.ToString(level.Level));
                node.SetAttribute("signal", level.SignalType.ToString());
                node.SetAttribute("frequency", XmlConvert.ToString(level.Frequency));
            }
        }

        public void Export(XmlElement element, ImportExportOption options)
        {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options)
        {
            // Import ignores the element unless the CustomStandard option is asked for; Load
            // passes All and so always reads it.
            if ((options & ImportExportOption.CustomStandard) == 0)
                return;
            string active = element.GetAttribute("Active");
            if (active != "")
                Active = XmlConvert.ToBoolean(active);
            string type = element.GetAttribute("type");
            if (type != "")
                transducerType = (TransducerType)Enum.Parse(typeof(TransducerType), type);
            speechReservedRange = XmlHelper.ReadValue(element, "SpeechReservedRange", DefaultSpeechReservedRange);
            // The level list is replaced entirely, so an element without Level children clears it,
            // while Active and the type keep their values when their attributes are missing.
            maximumLevels = XmlHelper.SelectElements(element, "Level").Select(node => new LevelInfo(
                (SignalType)Enum.Parse(typeof(SignalType), node.GetAttribute("signal")),
                XmlConvert.ToInt32(node.GetAttribute("frequency")),
                XmlConvert.ToDouble(node.InnerText))).ToList();
        }
    }
}
