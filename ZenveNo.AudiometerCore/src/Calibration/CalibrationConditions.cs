/*
 * Keeps the names of the tone and speech standards in the local settings, under the element at
 * XPath below the settings root, and moves them in and out of calibration XML. Every property read
 * goes to the settings, and every write stores the value and saves the settings at once, so
 * nothing is cached here. AudiometerStandard reads and writes these names, and falls back to its
 * first listed standard when the stored name is empty or unknown.
 */
using System.Xml;
using ZenveNo.GeneralHardware;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// Calibration control data: the tone and speech standards that the calibration is made
    /// against. They are kept in the local settings and travel with the calibration.
    /// </summary>
    public class CalibrationConditions : ICalibrationNode
    {
        private const string ToneStandardNode = "ToneStandard";
        private const string SpeechStandardNode = "SpeechStandard";
        private readonly ILocalSettings localSettings;

        public CalibrationConditions(ILocalSettings localSettings)
        {
            this.localSettings = localSettings;
            XPath = "CalibrationConditions";
        }

        public string ToneStandard
        {
            get { return Read(ToneStandardNode); }
            set { Write(ToneStandardNode, value); }
        }

        public string SpeechStandard
        {
            get { return Read(SpeechStandardNode); }
            set { Write(SpeechStandardNode, value); }
        }

        private XmlElement Settings
        {
            // With no settings object or no root, reads give an empty string and writes are
            // dropped, so the class still works without local settings.
            get { return localSettings == null || localSettings.Root == null ? null : XmlHelper.AutoGetElement(localSettings.Root, XPath); }
        }

        private string Read(string name)
        {
            XmlElement settings = Settings;
            return settings == null ? "" : XmlHelper.ReadValue(settings, name, "");
        }

        private void Write(string name, string value)
        {
            XmlElement settings = Settings;
            if (settings == null)
                return;
            XmlHelper.AutoGetElement(settings, name).InnerText = value;
            // Saving on every write persists a chosen standard straight away; setting both
            // standards saves the settings twice.
            localSettings.Save();
        }

        public string XPath { get; set; }

        public ImportExportOption Options
        {
            get { return ImportExportOption.All; }
        }

        public void Load(XmlElement element)
        {
            Import(element, ImportExportOption.All);
        }

        public void Save(XmlElement element)
        {
            XmlHelper.AutoGetElement(element, ToneStandardNode).InnerText = ToneStandard;
            XmlHelper.AutoGetElement(element, SpeechStandardNode).InnerText = SpeechStandard;
        }

        public void Export(XmlElement element, ImportExportOption options)
        {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options)
        {
            // Empty or missing values are skipped, so importing a calibration that names no
            // standard keeps the one already stored rather than clearing it; Load goes through
            // here too and so never clears either name.
            string tone = XmlHelper.ReadValue(element, ToneStandardNode, "");
            if (tone != "")
                ToneStandard = tone;
            string speech = XmlHelper.ReadValue(element, SpeechStandardNode, "");
            if (speech != "")
                SpeechStandard = speech;
        }
    }
}
