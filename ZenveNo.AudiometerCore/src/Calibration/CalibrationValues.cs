/*
 * Stores calibration points as XML under one root element: a Transducer element per output holds
 * the transducer type and serial as attributes, and its Point elements carry the dB SPL value as
 * text, with the signal, frequency and filter as attributes. Readers look values up by that key,
 * while calibration code gets a point with GetCalibrationElement and writes it through
 * SetCalibrationValue, which raises CalibrationChanged with the root. Transducer setups live in a
 * dictionary beside the XML and reach it only through ApplyTransducerSetup; Load rebuilds them
 * from the XML, and Load and Import also raise CalibrationChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.Audiometer;
using ZenveNo.GeneralHardware.Audiometer.Calibration;
using ZenveNo.HardwareControl;
using ZenveNo.XmlTools;
using HardwareOutputTransducer = ZenveNo.HardwareControl.Hardware.OutputTransducer;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// The calibration points of each output: the level in dB SPL that an output gives at 0 dB
    /// attenuation for a signal, frequency and filter, with the transducer set up on the output.
    /// </summary>
    public class CalibrationValues : ICalibrationReader, ICalibrationValues, ICalibrationNode
    {
        private readonly FreeFieldSetup freeFieldSetup;
        private readonly CalibrationFeatures features;
        /// <summary>
        /// Holds only outputs other than the free-field ones; an entry is made the first time
        /// GetTransducerSetup is asked for that output.
        /// </summary>
        private readonly Dictionary<OutputTransducer, TransducerSetup> transducerSetups = new Dictionary<OutputTransducer, TransducerSetup>();
        private XmlElement calibrationRoot;

        public CalibrationValues(IHardwareControl hardwareControl, ICalibrationStandard standard, ICalibrationSetup freeFieldSetup, CalibrationFeatures features)
        {
            // The setup must be a FreeFieldSetup or the cast throws; ApplyTransducerSetup also
            // writes it as a TransducerSetup.
            this.freeFieldSetup = (FreeFieldSetup)freeFieldSetup;
            this.features = features;
            XPath = "Calibration";
            // Until Load or Import, calibration points go into a fresh empty document with a
            // Calibration root.
            calibrationRoot = XmlHelper.CreateDocument(XPath).DocumentElement;
            // The empty handler lets the event be raised without a null check.
            CalibrationChanged = (_) => { };
        }

        public IFreeFieldSetup FreeFieldSetup
        {
            get { return freeFieldSetup; }
        }

        public event Action<XmlElement> CalibrationChanged;

        public double GetCalibrationValue(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
        {
            XmlElement point = XmlHelper.SelectSingleNode(calibrationRoot, GetPointPath(output, signal, frequency, filter));
            if (point == null)
                throw new NotCalibratedException(string.Format("Calibration not found ({0}, {1}, {2}, {3})", output, signal, frequency, filter));
            // The text is parsed with XmlConvert, so it must be in XML number format, which is how
            // SetCalibrationValue writes it.
            return XmlConvert.ToDouble(point.InnerText);
        }

        public IEnumerable<int> GetFrequencies(OutputTransducer output, SignalType signal, FilterType filter)
        {
            // Points with the same frequency collapse into one, and the result is ascending:
            // points at 1000, 250 and 1000 Hz give 250, 1000.
            return XmlHelper.SelectElements(calibrationRoot, string.Format("Transducer[@output='{0}']/Point[@signal='{1}' and @filter='{2}']", output, signal, filter))
                .Select(point => XmlConvert.ToInt32(point.GetAttribute("frequency"))).Distinct().OrderBy(f => f).ToList();
        }

        public TransducerType GetTransducerType(OutputTransducer output)
        {
            return GetTransducerSetup(output).TransducerType;
        }

        /// <summary>
        /// The free-field outputs share the free-field setup; every other output has its own.
        /// </summary>
        public ITransducerSetup GetTransducerSetup(OutputTransducer output)
        {
            if (output == OutputTransducer.FreeField || output == OutputTransducer.FreeFieldMask)
                return freeFieldSetup;
            TransducerSetup setup;
            // Asking for an output creates and keeps a setup for it, so ApplyTransducerSetup
            // writes that output from then on.
            if (!transducerSetups.TryGetValue(output, out setup))
                transducerSetups.Add(output, setup = new TransducerSetup(features));
            return setup;
        }

        /// <summary>
        /// An output maps to the hardware output of the same name, ignoring case.
        /// </summary>
        public HardwareOutputTransducer GetOutputTransducer(OutputTransducer output)
        {
            // Enum.Parse throws ArgumentException when the hardware enum has no member of that
            // name.
            return (HardwareOutputTransducer)Enum.Parse(typeof(HardwareOutputTransducer), output.ToString(), true);
        }

        public int GetFreeFieldAngle(OutputTransducer output)
        {
            return freeFieldSetup.GetFreeFieldAngle(output);
        }

        /// <summary>
        /// Returns the point, created with value 0 when it is not there yet.
        /// </summary>
        public object GetCalibrationElement(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
        {
            XmlElement point = XmlHelper.SelectSingleNode(calibrationRoot, GetPointPath(output, signal, frequency, filter));
            if (point != null)
                return point;
            // A new point is added under the output's Transducer element with text 0;
            // CalibrationChanged is not raised until a value is set on it.
            point = XmlHelper.AddElement(GetTransducerElement(output), "Point", "0");
            point.SetAttribute("signal", signal.ToString());
            point.SetAttribute("frequency", XmlConvert.ToString(frequency));
            point.SetAttribute("filter", filter.ToString());
            return point;
        }

        public double GetCalibrationValue(object element)
        {
            return XmlConvert.ToDouble(((XmlElement)element).InnerText);
        }

        public void SetCalibrationValue(object element, double value)
        {
            ((XmlElement)element).InnerText = XmlConvert.ToString(value);
            CalibrationChanged(calibrationRoot);
        }

        /// <summary>
        /// Writes the transducer types and serials of the setups into the calibration.
        /// </summary>
        public void ApplyTransducerSetup()
        {
            foreach (KeyValuePair<OutputTransducer, TransducerSetup> entry in transducerSetups)
                WriteSetup(GetTransducerElement(entry.Key), entry.Value);
            // The shared free-field setup is written once, to the FreeField element; the
            // FreeFieldMask element gets no type or serial from here.
            WriteSetup(GetTransducerElement(OutputTransducer.FreeField), freeFieldSetup);
            CalibrationChanged(calibrationRoot);
        }

        private static void WriteSetup(XmlElement element, TransducerSetup setup)
        {
            element.SetAttribute("type", setup.TransducerType.ToString());
            element.SetAttribute("serial", setup.Serial);
        }

        private XmlElement GetTransducerElement(OutputTransducer output)
        {
            XmlElement element = XmlHelper.SelectSingleNode(calibrationRoot, string.Format("Transducer[@output='{0}']", output));
            if (element == null)
            {
                element = XmlHelper.AddElement(calibrationRoot, "Transducer");
                element.SetAttribute("output", output.ToString());
            }
            return element;
        }

        private static string GetPointPath(OutputTransducer output, SignalType signal, int frequency, FilterType filter)
        {
            return string.Format("Transducer[@output='{0}']/Point[@signal='{1}' and @frequency='{2}' and @filter='{3}']", output, signal, frequency, filter);
        }

        public string XPath { get; set; }

        public ImportExportOption Options
        {
            get { return ImportExportOption.All; }
        }

        public void Load(XmlElement element)
        {
            // Load adopts the given element itself as the root, so later writes change that
            // element; Import instead copies into the current root.
            calibrationRoot = element;
            transducerSetups.Clear();
            foreach (XmlElement transducer in XmlHelper.SelectElements(element, "Transducer"))
            {
                OutputTransducer output = (OutputTransducer)Enum.Parse(typeof(OutputTransducer), transducer.GetAttribute("output"));
                // For FreeField and FreeFieldMask this returns the shared free-field setup, so
                // both elements load into it and the later one in document order wins.
                TransducerSetup setup = (TransducerSetup)GetTransducerSetup(output);
                string type = transducer.GetAttribute("type");
                // A missing type attribute keeps the setup's current type; a missing serial
                // becomes an empty string.
                if (type != "")
                    setup.TransducerType = (TransducerType)Enum.Parse(typeof(TransducerType), type);
                setup.Serial = transducer.GetAttribute("serial");
            }
            CalibrationChanged(calibrationRoot);
        }

        public void Save(XmlElement element)
        {
            // When the element is the root itself, its content is already current, so the copy is
            // skipped.
            if (element != calibrationRoot)
                element.InnerXml = calibrationRoot.InnerXml;
        }

        public void Export(XmlElement element, ImportExportOption options)
        {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options)
        {
            if (element != calibrationRoot)
                calibrationRoot.InnerXml = element.InnerXml;
            Load(calibrationRoot);
        }
    }
}
