/*
 * Keeps a custom standard correction as XML: an active flag, a speech reserved range and maximum
 * levels for one transducer type, held under a "MaximumLevels" element. Load binds the instance to
 * its root element and imports from it, and it must run before any level is set or read, because
 * only then is the levels element assigned. Import, Save and Export copy these values between the
 * root and other nodes. SetMaximumLevels writes levels, GetMaxLevels reads them back, and the
 * Correct methods replace maximum SPL and HL values with stored ones. Corrections apply only when
 * the instance is active and loaded, and the requested transducer is S14, S50 or Insert and
 * matches the stored type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

using CalibrationStore;
using ZenveNo.AudiometerCore.Calibration;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.XmlTools;

using CalibrationInfo = ZenveNo.GeneralHardware.Audiometer.Calibration.CalibrationInfo;
using ICalibrationNode = ZenveNo.GeneralHardware.ICalibrationNode;

namespace Audiometry.Calibration
{
    /// <summary>
    /// Handles the standard correction.
    /// </summary>
    class CalibrationCorrection : IStandardCorrection, ICalibrationNode, ICustomStandard
    {
        /// <summary>
        /// Element given to Load; Import and Save compare nodes against it to tell the instance's
        /// own storage from a foreign node.
        /// </summary>
        private XmlElement root;
        /// <summary>
        /// Assigned only when Import runs on the root, that is through Load; until then it is null.
        /// </summary>
        private XmlElement maximumLevels;
        private bool active;
        /// <summary>
        /// Transducer the stored levels belong to, taken from the "type" attribute of the levels
        /// element.
        /// </summary>
        TransducerType transducerType;
        /// <summary>
        /// Default of 9, also returned by GetSpeechReservedRange whenever levels are not available.
        /// </summary>
        private int speechReservedRange = 9;
        private string mXPath;

        public CalibrationCorrection()
        {
            XPath = ResourceStrings.StringTable.GetString(240);
        }

        public string XPath
        {
            get => mXPath;
            set => mXPath = value;
        }

        public ImportExportOption Options => ImportExportOption.CustomStandard;

        public void Import(XmlElement node, ImportExportOption options)
        {
            // Imports without the custom-standard flag leave every value unchanged.
            if ((options & ImportExportOption.CustomStandard) == 0)
                return;

            string value = node.GetAttribute("Active");
            // A missing or empty attribute keeps the current flag.
            if (value != "")
                active = XmlConvert.ToBoolean(value);

            // Reset first so a node without SpeechReservedRange does not keep an earlier value.
            // The text is read as a double and rounded, so "9.6" gives 10.
            speechReservedRange = 9;
            XmlElement reservedNode = XmlHelper.SelectSingleNode(node, "SpeechReservedRange");
            if (reservedNode != null)
                speechReservedRange = Convert.ToInt32(XmlConvert.ToDouble(reservedNode.InnerText));

            // For a foreign node its levels replace the contents of the root's levels element; for
            // the root itself the element is obtained and kept.
            if (node != root)
            {
                XmlElement maximumLevelsNode = XmlHelper.SelectSingleNode(node, "MaximumLevels");
                if (maximumLevelsNode != null)
                    XmlHelper.SelectSingleNode(root, "MaximumLevels").InnerXml = maximumLevelsNode.InnerXml;
            }
            else
                maximumLevels = XmlHelper.AutoGetElement(node, "MaximumLevels");

            // Read after the copy so the type follows the levels just imported.
            string typestring = maximumLevels.GetAttribute("type");
            this.transducerType = XmlCalibrationStore.ParseTransducerType(typestring);
        }

        public void Load(XmlElement node)
        {
            this.root = node;
            // Defaults are set before importing, so values absent from the node fall back to them.
            this.active = false;
            this.speechReservedRange = 9;
            this.transducerType = TransducerType.Undetermined;
            Import(node, ImportExportOption.All);
        }

        public void Save(XmlElement node)
        {
            node.SetAttribute("Active", XmlConvert.ToString(active));
            XmlHelper.AutoGetElement(node, "SpeechReservedRange").InnerText = XmlConvert.ToString(speechReservedRange);

            // Saving into the root needs no copy, since the levels already live there.
            if (node != this.root)
                XmlHelper.AutoGetElement(node, "MaximumLevels").InnerXml = maximumLevels.InnerXml;
        }

        public void Export(XmlElement node, ImportExportOption options)
        {
            // Options are ignored; everything Save writes is exported.
            Save(node);
        }

        public bool Active
        {
            get { return this.active; }
            set { this.active = value; }
        }

        public void SetMaximumLevels(ZenveNo.GeneralHardware.Audiometer.Calibration.TransducerType transducerType, IEnumerable<LevelInfo> maximumLevels)
        {
            // Changing transducer clears every level. RemoveAll also drops the attributes, which
            // is why "type" is written again below.
            if (this.transducerType != transducerType)
            {
                this.maximumLevels.RemoveAll();
                this.transducerType = transducerType;
            }

            this.maximumLevels.SetAttribute("type", XmlCalibrationStore.TransducerTypeToName(transducerType));

            foreach (LevelInfo levelInfo in maximumLevels)
            {
                SignalType signalType = levelInfo.SignalType;
                int frequency = levelInfo.Frequency;

                string signalTypeString = XmlCalibrationStore.GetSignalName(signalType);
                // Levels are keyed by signal name and, for Ipsi, Contra and WarbleTone with a
                // non-zero frequency, also by frequency. For example, WarbleTone at 1000 Hz gives
                // Level[@type='name'][@frequency='1000'], while other signals match on type alone.
                string nodeSearch = String.Format("Level[@type='{0}']", signalTypeString);
                switch (signalType)
                {
                    case SignalType.Ipsi:
                    case SignalType.Contra:
                    case SignalType.WarbleTone:
                        if (frequency != 0)
                            nodeSearch += String.Format("[@frequency='{0}']", frequency);
                        break;
                }

                XmlElement levelNode = XmlHelper.SelectSingleNode(this.maximumLevels, nodeSearch);
                // If no match is found, a new Level is appended. Its frequency attribute is
                // written whenever the frequency is non-zero, whatever the signal.
                if (levelNode == null)
                {
                    levelNode = XmlHelper.AddElement(this.maximumLevels, "Level");
                    levelNode.SetAttribute("type", signalTypeString);
                    if (frequency != 0)
                        levelNode.SetAttribute("frequency", XmlConvert.ToString(frequency));
                }

                // Stored as a rounded integer: 90.6 becomes 91, and 90.5 becomes 90 because halves
                // round to even.
                XmlHelper.AutoGetElement(levelNode, "Value").InnerText = XmlConvert.ToString(Convert.ToInt32(levelInfo.Level));
            }
        }

        public IEnumerable<LevelInfo> GetMaxLevels(TransducerType transducerType)
        {
            if (LevelsAvailable(transducerType))
            {
                // Yields nothing when levels are unavailable or the type differs. As an iterator
                // it runs these checks, and GetSignalType's NotSupportedException for an unknown
                // type, only while being enumerated.
                if (this.transducerType == transducerType)
                {
                    foreach (XmlElement levelNode in XmlHelper.SelectNodes(this.maximumLevels, "Level"))
                    {
                        LevelInfo levelInfo = new LevelInfo
                        {
                            SignalType = GetSignalType(levelNode.GetAttribute("type")),
                            Frequency = XmlHelper.ReadValue(levelNode, "@frequency", 0),
                            Level = XmlHelper.ReadValue(levelNode, "Value", 0.0)
                        };
                        yield return levelInfo;
                    }
                }
            }
        }

        public int GetSpeechReservedRange(TransducerType transducerType)
        {
            return LevelsAvailable(transducerType) ? speechReservedRange : 9;
        }

        private bool LevelsAvailable(TransducerType transducerType)
        {
            if (!this.active)
                return false;
            if (this.root == null)
                return false;

            switch (transducerType)
            {
                case TransducerType.S14:
                case TransducerType.S50:
                case TransducerType.Insert:
                    return true;
                default:
                    return false;
            }
        }

        public CalibrationInfo CorrectCalibrationInfo(CalibrationInfo info, TransducerType transducerType, FreeFieldMode freeFieldMode, int channel)
        {
            // A zero or NaN maximum SPL is returned untouched.
            if (info.MaxLevelSPL == 0.0 || Double.IsNaN(info.MaxLevelSPL))
                return info;

            // The requested transducer must also match the stored one, so levels saved for another
            // transducer are never applied.
            if (LevelsAvailable(transducerType) && this.transducerType == transducerType)
                ApplyStandardCorrection(ref info);

            return info;
        }

        public LevelInfo CorrectLevelInfo(LevelInfo levelInfo, TransducerType transducerType, ref double presentationLevel, FilterType filter,
            LevelMode mode, FreeFieldMode freeFieldMode, int selectedOutput)
        {
            if (LevelsAvailable(transducerType) && this.transducerType == transducerType)
            {
                // The stored level is looked up under the mapped calibration signal, but the
                // returned LevelInfo keeps the presented signal type.
                SignalType calibSignal = FreeFieldConfigurationStandard.GetCalibrationSignal(levelInfo.SignalType);
                int frequency = levelInfo.Frequency;
                // In Hl mode presentationLevel serves as the HL/SPL conversion. Otherwise the
                // returned level is the stored maximum SPL.
                if (mode != LevelMode.Db_HL)
                {
                    double maxSpl = GetMaxSpl(calibSignal, frequency);
                    if (maxSpl != Double.MinValue)
                        return new LevelInfo(levelInfo.SignalType, frequency, maxSpl);
                }
                else
                {
                    double maxSpl = GetMaxSpl(calibSignal, frequency);
                    if (maxSpl != Double.MinValue)
                    {
                        // Here presentationLevel acts as the HL/SPL conversion: a stored 110 with
                        // 7.5 gives floor(102.5) = 102.
                        double maxHl = ApplyCorrection(presentationLevel, maxSpl);
                        return new LevelInfo(levelInfo.SignalType, frequency, maxHl);
                    }
                }
            }
            // Without a stored level, or when levels are unavailable, the input is returned
            // unchanged.
            return levelInfo;
        }

        private void ApplyStandardCorrection(ref CalibrationInfo info)
        {
            SignalType signal = info.Signal;
            if (signal == SignalType.Undetermined)
                return;

            int frequency = info.Frequency;
            FilterType filter = info.Filter;
            double hlSplConversion = info.HlSplConversion;
            double minLevelHl = info.MinLevelHL;
            double minLevelSpl = info.MinLevelSPL;

            // Unweighted and Linear filters are left uncorrected.
            if (filter == FilterType.Unweighted || filter == FilterType.Linear)
                return;

            double maxSpl = GetMaxSpl(signal, frequency);
            if (maxSpl == Double.MinValue)
                return;

            double maxHl = ApplyCorrection(hlSplConversion, maxSpl);
            // Only the maximum HL and SPL change; signal, frequency, filter, conversion and
            // minimums are carried over.
            info = new CalibrationInfo(signal, frequency, filter, hlSplConversion, minLevelHl, maxHl, minLevelSpl, maxSpl);
        }

        private double GetMaxSpl(SignalType signal, int frequency)
        {
            // The level is looked up where SetMaximumLevels stores it.
            string path = String.Format("Level[@type='{0}']", XmlCalibrationStore.GetSignalName(signal));
            switch (signal)
            {
                case SignalType.Ipsi:
                case SignalType.Contra:
                case SignalType.WarbleTone:
                    if (frequency != 0)
                        path += String.Format("[@frequency='{0}']", frequency);
                    break;
            }
            // Double.MinValue marks a level that is not stored; every caller checks for it.
            return XmlHelper.ReadValue(maximumLevels, path + "/Value", Double.MinValue);
        }

        private static double ApplyCorrection(double hlSplConversion, double maxSpl)
        {
            // Floors toward negative infinity: 100 − 7.5 = 92.5 gives 92, and −2.5 gives −3.
            return Math.Floor(maxSpl - hlSplConversion);
        }

        private static SignalType GetSignalType(string signalTypeString)
        {
            // Any string not listed throws NotSupportedException.
            switch (signalTypeString)
            {
                case "Ipsi":
                    return SignalType.Ipsi;
                case "Warble":
                    return SignalType.WarbleTone;
                case "Contra":
                    return SignalType.Contra;
                case "Continuous_Low":
                    return SignalType.ContinuousLow;
                case "Continuous_High":
                    return SignalType.ContinuousHigh;
                case "Speech":
                    return SignalType.Speech;
                case "Pure_Tone_Continuous":
                    return SignalType.PureToneContinuous;
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
