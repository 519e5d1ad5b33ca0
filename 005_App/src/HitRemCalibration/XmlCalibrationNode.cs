/*
 * Keeps per-transducer calibration values, correction curves and pre-recorded data, and moves them
 * to and from an XML element. Import reads input-side values when the InputCalibration flag is
 * set, and output-side values plus pre-recorded entries when OutputCalibration is set. Load clears
 * the base-class collections, seeds a Silence curve, and then imports with every flag bit set.
 * Save and Export write everything back: decibel values become linear factors, curves and
 * pre-recorded data become hex text, and offset values are written unchanged. Reading and writing
 * take their node names from the same string-table entries, so the names Save writes are the ones
 * Import looks for.
 */
namespace HitRemCalibration {
    using ZenveNo.GeneralHardware;
    using ZenveNo.GeneralHardware.HitRem;
    using ZenveNo.HitRemCore;
    using ZenveNo.XmlTools;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    //**************************************************************************
    /// <summary>   A hit REM calibration specialized for Hit Rem. </summary>
    internal class XmlCalibrationNode : CalibrationBase, ZenveNo.GeneralHardware.ICalibrationNode {
        #region Fields
        //==========================================================================
        /// <summary>   Indicates whether this calibration also handles acoustics. </summary>
        private readonly bool handleAcoustics;
        #endregion

        #region Methods
        //==========================================================================
        /// <summary>   Initializes a new instance of the XmlCalibrationNode class. </summary>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public XmlCalibrationNode(ZenveNo.GeneralHardware.HardwareCalibration.IHardwareCalibration calibration, bool handleAcoustics)
            : base(calibration) {
            // The flag is fixed for the instance's lifetime. Only Import consults it, to decide
            // whether the four output curves are read; Save writes those curves whatever its
            // value.
            this.handleAcoustics = handleAcoustics;
        }

        #region ICalibration members
        //==========================================================================
        /// <summary>   XPath for XML Import/export. </summary>
        public string XPath {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                return ResourceStrings.StringTable.GetString(1430);
            }
        }

        //==========================================================================
        /// <summary>   Options for import/exporting.</summary>
        public ImportExportOption Options {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

            get {
                // Both flags are reported, so callers are told this node takes part in both input
                // and output calibration transfers.
                return
                    ImportExportOption.InputCalibration | ImportExportOption.OutputCalibration;
            }
        }
        #endregion
        #endregion

        #region ICalibrationNode Members
        //==========================================================================
        /// <summary>   Load.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void Load(XmlElement e) {
            // Load starts from empty collections, so values absent from the element do not survive
            // from an earlier load. Silence is the one entry set before importing, so it is
            // present even when the element holds nothing.
            calibrationValues.Clear();
            calibrationValues[InputTransducer.Silence] = new CorrectionCurve(-3.5, true);
            preRecordedData.Clear();
            // Casting int.MaxValue sets every flag bit, so both the input and the output branches
            // of Import run.
            Import(e, (ImportExportOption)int.MaxValue);
        }

        //==========================================================================
        /// <summary>   Save.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override void Save(XmlElement e) {
            // Each level is written as a linear factor by WriteLevel. Mic2Voltage is written
            // twice, once as a level and once as a curve under a second node name, and Import
            // reads both nodes back through ReadLevelOrCurve.
            WriteLevel(e, InputTransducer.Mic1Voltage, ResourceStrings.StringTable.GetString(1454));
            WriteLevel(e, InputTransducer.Mic2Voltage, ResourceStrings.StringTable.GetString(1526));
            WriteCurve(e, InputTransducer.Mic2Voltage, ResourceStrings.StringTable.GetString(1598));
            WriteLevel(e, InputTransducer.Receiver1Current, ResourceStrings.StringTable.GetString(1680));
            WriteLevel(e, InputTransducer.Receiver2Current, ResourceStrings.StringTable.GetString(1742));
            WriteLevel(e, InputTransducer.TracheaPressure, ResourceStrings.StringTable.GetString(1804));
            WriteLevel(e, InputTransducer.EsophagealCapsule, ResourceStrings.StringTable.GetString(1874));
            WriteLevel(e, InputTransducer.VoltageOutputLeft, ResourceStrings.StringTable.GetString(1944));
            WriteLevel(e, InputTransducer.VoltageOutputRight, ResourceStrings.StringTable.GetString(2024));
            // The four output curves are written regardless of handleAcoustics, while Import reads
            // them only when it is true. A null curve removes its node instead of writing it.
            WriteCurve(e, InputTransducer.CurrentOutputLeft, ResourceStrings.StringTable.GetString(2106));
            WriteCurve(e, InputTransducer.CurrentOutputRight, ResourceStrings.StringTable.GetString(2188));
            WriteCurve(e, InputTransducer.AcousticVoltageOutputLeft, ResourceStrings.StringTable.GetString(2272));
            WriteCurve(e, InputTransducer.AcousticVoltageOutputRight, ResourceStrings.StringTable.GetString(2358));
            // Offsets are written as stored, without the decibel-to-linear conversion used for
            // levels.
            WriteRawValue(e, InputTransducer.LevelOffset1);
            WriteRawValue(e, InputTransducer.LevelOffset3);
            WriteRawValue(e, InputTransducer.LevelOffset2);

            // Each pre-recorded entry is added or updated in place by WritePreRecordedData, which
            // finds it by its attributes.
            foreach (KeyValuePair<PreRecordedKey, PreRecordedData> data in preRecordedData)
                WritePreRecordedData(e, data.Key, data.Value);
        }
        #endregion

        #region IXMLIO Members
        //==========================================================================
        /// <summary>   Exports.</summary>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Export(XmlElement e, ImportExportOption o) {
            // The option flags are ignored: export always writes the full set through Save,
            // whereas Import filters by flag.
            Save(e);
        }

        #region Import
        //==========================================================================
        /// <summary>   Imports.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public void Import(XmlElement e, ImportExportOption o) {
            // Flags are tested bit by bit, so one call can import input values, output values or
            // both.
            if ((o & ImportExportOption.InputCalibration) != 0) {
                ReadLevel(e, InputTransducer.Mic1Voltage, ResourceStrings.StringTable.GetString(1454));
                // Mic2Voltage may be a plain number or a hex curve under either of two node names.
                // Both names are tried in this order, so when both nodes exist the second call
                // runs last for this input.
                ReadLevelOrCurve(e, InputTransducer.Mic2Voltage, ResourceStrings.StringTable.GetString(1526));
                ReadLevelOrCurve(e, InputTransducer.Mic2Voltage, ResourceStrings.StringTable.GetString(1598));
                ReadLevel(e, InputTransducer.Receiver1Current, ResourceStrings.StringTable.GetString(1680));
                ReadLevel(e, InputTransducer.Receiver2Current, ResourceStrings.StringTable.GetString(1742));
                ReadLevel(e, InputTransducer.TracheaPressure, ResourceStrings.StringTable.GetString(1804));
                ReadLevel(e, InputTransducer.EsophagealCapsule, ResourceStrings.StringTable.GetString(1874));
                // Offsets come in as raw numbers; a missing offset node leaves the current value
                // untouched.
                ReadRawValue(e, InputTransducer.LevelOffset1);
                ReadRawValue(e, InputTransducer.LevelOffset3);
                ReadRawValue(e, InputTransducer.LevelOffset2);
            }

            if ((o & ImportExportOption.OutputCalibration) != 0) {
                // Output voltage levels are read even when acoustics are not handled. ReadLevel
                // passes NaN as the fallback, and 20 * log10 of NaN stays NaN.
                ReadLevel(e, InputTransducer.VoltageOutputLeft, ResourceStrings.StringTable.GetString(1944));
                ReadLevel(e, InputTransducer.VoltageOutputRight, ResourceStrings.StringTable.GetString(2024));

                if (handleAcoustics) {
                    ReadCurve(e, InputTransducer.CurrentOutputLeft, ResourceStrings.StringTable.GetString(2106));
                    ReadCurve(e, InputTransducer.CurrentOutputRight, ResourceStrings.StringTable.GetString(2188));
                    ReadCurve(e, InputTransducer.AcousticVoltageOutputLeft, ResourceStrings.StringTable.GetString(2272));
                    ReadCurve(e, InputTransducer.AcousticVoltageOutputRight, ResourceStrings.StringTable.GetString(2358));
                }
                // Each matching calibration entry becomes a key built from its attributes plus a
                // data block decoded from its hex text. A malformed entry throws from
                // ReadPreRecordedKey and stops the import partway through.
                foreach (XmlElement calEntry in XmlHelper.SelectNodes(e, ResourceStrings.StringTable.GetString(2446))) {
                    PreRecordedKey key = ReadPreRecordedKey(calEntry);
                    PreRecordedData calData = new PreRecordedData();
                    calData.ReadRawData(XmlHelper.ToHexBinary(calEntry));

                    // Dictionary.Add throws on an existing key. An equal key already present,
                    // whether from an earlier import or an earlier entry in the same element, is
                    // therefore removed first, and the later data wins.
                    if (preRecordedData.ContainsKey(key))
                        preRecordedData.Remove(key);
                    preRecordedData.Add(key, calData);
                }
            }
        }
        #endregion
        #endregion

        #region ICalibrationBase members
        //==========================================================================
        /// <summary>   Gets pre-recorded calibration level in dB. </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        public override int GetPreRecordedCalibrationLevel(SignalType signalType) {
            // Each signal type has a fixed level, and Noise and ReferenceNoise share one value.
            // Any other signal type throws NotSupportedException with the type formatted into the
            // message.
            switch (signalType) {
                case SignalType.Noise:
                case SignalType.ReferenceNoise: return 15500;
                case SignalType.Tone1000Hz: return 10000;
                case SignalType.Tone250Hz: return 9500;
                default:
                    throw new NotSupportedException(string.Format(ResourceStrings.StringTable.GetString(2520), signalType));
            }
        }
        #endregion

        #region Load tools
        /// <summary>
        /// Reads a linear factor and stores it as decibels, 20 * log10(V): V = 10 gives 20, and V =
        /// 0.5 gives about -6.02. The NaN fallback stays NaN, V = 0 gives negative infinity, and a
        /// negative V gives NaN.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void ReadLevel(XmlElement e, InputTransducer input, string node) {
            double V = XmlHelper.ReadValue<double>(e, node, double.NaN);
            SetCalibrationValue(input, 20d * Math.Log10(V));
        }

        /// <summary>
        /// Reads a hex-encoded correction curve. When the node is absent nothing is changed, so a
        /// curve already set for that input is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void ReadCurve(XmlElement e, InputTransducer input, string node) {
            XmlElement corrNode = XmlHelper.SelectSingleNode(e, node);
            if (corrNode == null)
                return;
            byte[] data = XmlHelper.ToHexBinary(corrNode);
            SetCalibration(input, new CorrectionCurve(data));
        }

        /// <summary>
        /// Decides by text length. Text of up to 100 characters is parsed as a linear factor and
        /// stored in decibels, as in ReadLevel; longer text is taken as a hex curve. A missing node
        /// leaves the input unchanged, unlike ReadLevel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void ReadLevelOrCurve(XmlElement e, InputTransducer input, string node) {
            XmlElement n = XmlHelper.SelectSingleNode(e, node);
            if (n == null)
                return;
            string data = n.InnerText;
            if (data.Length <= 100) {
                SetCalibrationValue(input, 20d * Math.Log10(XmlHelper.ReadValue<double>(data, double.NaN)));
            }
            else {
                // ReadCurve selects the same node again from e rather than reusing n.
                ReadCurve(e, input, node);
            }
        }

        /// <summary>
        /// The element name is the table prefix followed by the enum member name of input, the same
        /// name WriteRawValue builds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void ReadRawValue(XmlElement e, InputTransducer input) {
            string V = XmlHelper.ReadValue(e, ResourceStrings.StringTable.GetString(2674) + input, (string)null);
            if (V == null)
                return;
            double value;
            try {
                // XmlConvert parses independently of culture, so the text written by
                // XmlConvert.ToString reads back the same under any machine locale.
                value = XmlConvert.ToDouble(V);
            }
            catch (Exception) {
                // Text that does not parse is stored as 0 rather than failing the import.
                value = 0;
            }
            SetCalibrationValue(input, value);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void WriteRawValue(XmlElement e, InputTransducer input) {
            double value = GetCalibrationValue(input);
            // NaN is written as a fixed string from the table; every other value uses XmlConvert,
            // so ReadRawValue can parse it back.
            XmlHelper.AutoGetElement(e, ResourceStrings.StringTable.GetString(2674) + input).InnerText = double.IsNaN(value) ? ResourceStrings.StringTable.GetString(2690) : XmlConvert.ToString(value);
        }
        #endregion

        #region Save tools
        //===========================================================================
        /// <summary>   Writes the correction offset as a linear factor. </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void WriteLevel(XmlElement e, InputTransducer input, string node) {
            // Inverse of ReadLevel, 10^(dB/20): 20 dB writes 10, and -6.02 dB writes about 0.5. A
            // NaN value stays NaN and is written as empty text.
            double V = Math.Pow(10d, GetCalibrationValue(input) / 20d);
            XmlHelper.AutoGetElement(e, node).InnerText = double.IsNaN(V) ? "" : XmlConvert.ToString(V);
        }

        //===========================================================================
        /// <summary>   Writes or removes the correction curve. </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private void WriteCurve(XmlElement e, InputTransducer input, string node) {
            // A null curve removes any existing node, so a curve from an earlier save does not
            // remain. Otherwise the curve's raw bytes are written as hex text.
            CorrectionCurve curve = GetCalibrationCurve(input);
            if (curve == null) {
                XmlHelper.Remove(XmlHelper.SelectSingleNode(e, node));
            }
            else {
                XmlHelper.AutoGetElement(e, node).InnerText = XmlHelper.ToStringFromHexBinary(curve.WriteRawData());
            }
        }
        #endregion

        #region Calibration tools
        //===========================================================================
        /// <summary>   Reads a pre-recorded key from the attributes of a calibration entry. </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static PreRecordedKey ReadPreRecordedKey(XmlElement e) {
            // The type attribute sets both isSignal and the output side. In the direction step,
            // isSignal then picks the left or right input transducer, giving four possible inputs.
            bool isSignal;
            OutputTransducer o;
            string type = e.GetAttribute(ResourceStrings.StringTable.GetString(2696));
            if (type == ResourceStrings.StringTable.GetString(2708)) {
                isSignal = true;
                o = OutputTransducer.Left;
            }
            else if (type == ResourceStrings.StringTable.GetString(2720)) {
                isSignal = false;
                o = OutputTransducer.Right;
            }
            else {
                // An unrecognised type value throws FormatException with the value embedded in the
                // message; an unrecognised direction does the same below.
                throw new FormatException(ResourceStrings.StringTable.GetString(2734) + type + ResourceStrings.StringTable.GetString(2776));
            }
            InputTransducer iput;
            string direction = e.GetAttribute(ResourceStrings.StringTable.GetString(2802));
            if (direction == ResourceStrings.StringTable.GetString(2814)) {
                iput = isSignal ? InputTransducer.CurrentOutputLeft : InputTransducer.CurrentOutputRight;
            }
            else if (direction == ResourceStrings.StringTable.GetString(2830)) {
                iput = isSignal ? InputTransducer.AcousticVoltageOutputLeft : InputTransducer.AcousticVoltageOutputRight;
            }
            else {
                throw new FormatException(ResourceStrings.StringTable.GetString(2852) + direction + ResourceStrings.StringTable.GetString(2776));
            }
            // The two integer attributes go through XmlConvert.ToInt32, which throws on absent
            // (empty) or malformed text. An empty signal attribute defaults to Noise; otherwise
            // Enum.Parse converts the name and throws on an unknown one. An empty last attribute
            // defaults to 1.
            return new PreRecordedKey(XmlConvert.ToInt32(e.GetAttribute(ResourceStrings.StringTable.GetString(2894))), XmlConvert.ToInt32(e.GetAttribute(ResourceStrings.StringTable.GetString(2908))), e.GetAttribute(ResourceStrings.StringTable.GetString(2944)) == "" ? SignalType.Noise : (SignalType)Enum.Parse(typeof(SignalType), e.GetAttribute(ResourceStrings.StringTable.GetString(2944))),
                iput, o, e.GetAttribute(ResourceStrings.StringTable.GetString(2960)) == "" ? 1 : XmlConvert.ToInt32(e.GetAttribute(ResourceStrings.StringTable.GetString(2960))));
        }

        //======================================================================
        /// <summary>   Adds, updates or removes the calibration entry of a pre-recorded key. </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]

        private static void WritePreRecordedData(XmlElement e, PreRecordedKey key, PreRecordedData data) {
            string type, direction;
            // Reverses the mapping in ReadPreRecordedKey, so a written entry parses back to the
            // same input transducer. Any other input throws ArgumentException.
            switch (key.Input)
            {
                case InputTransducer.CurrentOutputLeft:
                    type = ResourceStrings.StringTable.GetString(2708);
                    direction = ResourceStrings.StringTable.GetString(2814);
                    break;
                case InputTransducer.CurrentOutputRight:
                    type = ResourceStrings.StringTable.GetString(2720);
                    direction = ResourceStrings.StringTable.GetString(2814);
                    break;
                case InputTransducer.AcousticVoltageOutputLeft:
                    type = ResourceStrings.StringTable.GetString(2708);
                    direction = ResourceStrings.StringTable.GetString(2830);
                    break;
                case InputTransducer.AcousticVoltageOutputRight:
                    type = ResourceStrings.StringTable.GetString(2720);
                    direction = ResourceStrings.StringTable.GetString(2830);
                    break;
                default: throw new ArgumentException(ResourceStrings.StringTable.GetString(2990));
            }            // these don't depend on the calibration...
            string level = XmlConvert.ToString(key.Level);
            // For Noise, an extra fragment is appended to the signal part of the selector; other
            // signal types use the formatted name alone.
            string signal = string.Format(ResourceStrings.StringTable.GetString(3022), key.Signal);
            if (key.Signal == SignalType.Noise) {
                signal += ResourceStrings.StringTable.GetString(3056);
            }
            // The selector combines type, direction, level, calibration level and signal, so an
            // existing entry for this key is found and updated rather than duplicated.
            string node = string.Format(ResourceStrings.StringTable.GetString(3104),
    type, direction, level, key.CalibrationLevel, signal);
            XmlElement n = XmlHelper.SelectSingleNode(e, node);
            // A null data block deletes the matching entry.
            if (data == null) {
                XmlHelper.Remove(n);
            }
            else {
                // create if necessary
                if (n == null) {
                    // New entries go under a container element below e; reassigning e affects only
                    // this call.
                    e = XmlHelper.AutoGetElement(e, ResourceStrings.StringTable.GetString(3318));
                    n = XmlHelper.AddElement(e, ResourceStrings.StringTable.GetString(3360));
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2696), type);
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2802), direction);
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2894), level);
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2908), XmlConvert.ToString(key.CalibrationLevel));
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2944), key.Signal.ToString());
                    // Attributes are set only when the entry is created. An existing entry keeps
                    // its attributes and only gets new hex text.
                    n.SetAttribute(ResourceStrings.StringTable.GetString(2960), XmlConvert.ToString(key.InsituVersion));
                }
                n.InnerText = XmlHelper.ToStringFromHexBinary(data.WriteRawData());
            }
        }
        #endregion
    }    // end class XmlCalibrationNode : CalibrationBase
}    // end namespace
