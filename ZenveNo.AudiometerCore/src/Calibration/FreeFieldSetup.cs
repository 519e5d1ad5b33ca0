/*
 * Keeps the free-field speaker setup (a configuration, the transducer type from TransducerSetup,
 * and an angle for each output) and moves it to and from an XML element. Load resets everything to
 * Mono, TransducerType None and no angles before importing, so anything missing from the element
 * falls back to those defaults. Import on its own keeps whatever it does not find and overwrites
 * only what it reads. Save and Export write the same form that Import reads: a "configuration" and
 * a "type" attribute, plus one Angle element for each stored angle.
 */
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
    /// The free-field speakers: their type, configuration and angles to the listener.
    /// </summary>
    public class FreeFieldSetup : TransducerSetup, IFreeFieldSetup, ICalibrationSetup
    {
        /// <summary>
        /// Angles in degrees, keyed by output. Only outputs read from Angle elements get an entry,
        /// and when an output appears twice the last value read wins.
        /// </summary>
        private readonly Dictionary<OutputTransducer, int> angles = new Dictionary<OutputTransducer, int>();

        public FreeFieldSetup()
        {
            FreeFieldConfiguration = FreeFieldConfiguration.Mono;
            SupportedTypes = new TransducerType[0];
            XPath = "FreeFieldSetup";
        }

        public FreeFieldConfiguration FreeFieldConfiguration { get; set; }

        public IEnumerable<TransducerType> SupportedTypes { get; set; }

        /// <summary>
        /// Speakers without a stored angle face the listener (0 degrees).
        /// </summary>
        public int GetFreeFieldAngle(OutputTransducer output)
        {
            int angle;
            // An output with no entry gives 0.
            return angles.TryGetValue(output, out angle) ? angle : 0;
        }

        public string XPath { get; set; }

        public ImportExportOption Options
        {
            // Reports All whatever was asked, and Export ignores its options to match.
            get { return ImportExportOption.All; }
        }

        public void Load(XmlElement element)
        {
            // Clearing first makes Load replace the stored angles instead of merging them into
            // earlier ones.
            angles.Clear();
            FreeFieldConfiguration = FreeFieldConfiguration.Mono;
            TransducerType = TransducerType.None;
            Import(element, ImportExportOption.All);
        }

        public void Save(XmlElement element)
        {
            // RemoveAll drops the element's old attributes and children, so Angle elements from an
            // earlier save do not pile up. Serial is not written.
            element.RemoveAll();
            element.SetAttribute("configuration", FreeFieldConfiguration.ToString());
            element.SetAttribute("type", TransducerType.ToString());
            foreach (KeyValuePair<OutputTransducer, int> entry in angles)
            {
                XmlElement angle = XmlHelper.AddElement(element, "Angle");
                angle.SetAttribute("output", entry.Key.ToString());
                // XmlConvert writes the number culture-independently, which matches the
                // XmlConvert.ToInt32 used when importing.
                angle.InnerText = XmlConvert.ToString(entry.Value);
            }
        }

        public void Export(XmlElement element, ImportExportOption options)
        {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options)
        {
            string configuration = element.GetAttribute("configuration");
            // An empty or missing attribute keeps the current value. A name that is not a member
            // makes Enum.Parse throw ArgumentException.
            if (configuration != "")
                FreeFieldConfiguration = (FreeFieldConfiguration)System.Enum.Parse(typeof(FreeFieldConfiguration), configuration);
            string type = element.GetAttribute("type");
            if (type != "")
                TransducerType = (TransducerType)System.Enum.Parse(typeof(TransducerType), type);
            // GetElementsByTagName finds Angle elements at any depth below the element, not only
            // direct children. An Angle with no "output" attribute gives "", which Enum.Parse
            // rejects.
            foreach (XmlElement angle in element.GetElementsByTagName("Angle").Cast<XmlElement>())
                angles[(OutputTransducer)System.Enum.Parse(typeof(OutputTransducer), angle.GetAttribute("output"))] = XmlConvert.ToInt32(angle.InnerText);
        }
    }
}
