/*
 * Holds the device's hardware calibration values in memory and moves them between XML and the
 * hardware: a DAC offset, an offset/gain/Thd triple for each of four inputs, five outputs, the
 * monitor and the talkback channel, and offset/gain pairs for battery voltage and current. Load
 * resets every value to its default and then runs Import, so any element absent from the XML keeps
 * its default. Save and Export write the same values back, using element names from StringTable.
 * Only ApplyCalibration touches hardwareControl, so changes made through the properties or Import
 * reach the device only when it runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using ResourceStrings;

using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Audiometer;
using ZenveNo.HardwareControl.Hardware;
using ZenveNo.HardwareControl.HitRem;
using ZenveNo.XmlTools;

namespace CalibrationNodes {
    class HardwareCalibrationNode : ICalibrationNode, IHardwareCalibration {
        short dacOffset = 14500;
        readonly AttenuatorSetting[] inputSettings = new AttenuatorSetting[NumberOfInputs];
        readonly AttenuatorSetting[] outputSettings = new AttenuatorSetting[NumberOfOutputs];
        /// <summary>
        /// Each slot here holds the same object as the matching slot of inputSettings or
        /// outputSettings (set in the constructor), so edits made through InputAttenuators and
        /// OutputAttenuators are the values that Save and ApplyCalibration use.
        /// </summary>
        readonly IAttenuatorCalibration[] inputAttenuators = new IAttenuatorCalibration[NumberOfInputs];
        readonly IAttenuatorCalibration[] outputAttenuators = new IAttenuatorCalibration[NumberOfOutputs];
        /// <summary>
        /// Load replaces these two objects with new ones instead of editing them in place.
        /// </summary>
        AttenuatorSetting monitorSetting = new AttenuatorSetting((short)12500, 1.0f, (short)10000);
        AttenuatorSetting talkbackSetting = new AttenuatorSetting((short)12400, 1.0f, (short)10000);
        short batteryVoltageOffset = 10400;
        float batteryVoltageGain = 1.5f;
        short batteryCurrentOffset = 0;
        float batteryCurrentGain = 12;

        /// <summary>
        /// ApplyCalibration's input loop uses the literal 4, which matches this count.
        /// </summary>
        const int NumberOfInputs = 4;
        const int NumberOfOutputs = 5;

        readonly ZenveNo.HardwareControl.IHardwareControl hardwareControl;

        public HardwareCalibrationNode(ZenveNo.HardwareControl.IHardwareControl control) {
            for (int i = 0; i < NumberOfInputs; i++) {
                // The chained assignment stores one object in both arrays; this sharing is what
                // links the public attenuator lists to the saved and applied values.
                inputAttenuators[i] = inputSettings[i] = new AttenuatorSetting((short)13500, 0.95f, (short)10000);
            }

            for (int i = 0; i < NumberOfOutputs; i++) {
                outputAttenuators[i] = outputSettings[i] = new AttenuatorSetting((short)12400, 0.95f, (short)10000);
            }

            hardwareControl = control;
            XPath = StringTable.GetString(1070);
        }
        string xPath;
        public string XPath {
            get {
                return xPath;
            }
            set {
                xPath = value;
            }
        }

        public ImportExportOption Options {
            get { return ImportExportOption.Calibration; }
        }

        /// <summary>
        /// Input and output settings are reset in place, which keeps them shared with the
        /// attenuator arrays. Monitor and talkback are replaced, so a reference taken earlier from
        /// MonitorAttenuator or TalkbackAttenuator no longer matches what Save and ApplyCalibration
        /// use after this call.
        /// </summary>
        public void Load(XmlElement element) {
            dacOffset = 14500;

            for (int i = 0; i < NumberOfInputs; i++) {
                inputSettings[i].Offset = 13500;
                inputSettings[i].Gain = 0.95f;
                inputSettings[i].Thd = 10000;
            }

            for (int i = 0; i < NumberOfOutputs; i++) {
                outputSettings[i].Offset = 12400;
                outputSettings[i].Gain = 0.95f;
                outputSettings[i].Thd = 10000;
            }

            monitorSetting = new AttenuatorSetting((short)12500, 1.0f, (short)10000);
            talkbackSetting = new AttenuatorSetting((short)12400, 1.0f, (short)10000);

            batteryVoltageOffset = 10400;
            batteryVoltageGain = 1.5f;

            batteryCurrentOffset = 0;
            batteryCurrentGain = 12;

            // Import runs after the defaults are set, so it only overrides the values whose
            // elements it finds.
            Import(element, ImportExportOption.All);
        }

        public void Save(XmlElement element) {
            // The DAC offset element anchors the layout: outputs are inserted after it and inputs
            // after the last output, giving DAC, output 0 to 4, then input 0 to 3.
            XmlElement current = XmlHelper.AutoGetElement(element, StringTable.GetString(1090));
            current.InnerText = XmlConvert.ToString(dacOffset);

            // All existing output elements are removed before new ones are written, so repeated
            // saves do not pile up extra entries. Five are always written back.
            foreach (XmlNode node in XmlHelper.SelectNodes(element, StringTable.GetString(1100))) {
                element.RemoveChild(node);
            }
            foreach (AttenuatorSetting setting in outputSettings) {
                // current moves forward with each insert, which keeps the elements in array order.
                current = XmlHelper.AddElementAfter(element, StringTable.GetString(1100), current);
                setting.Save(current);
            }

            foreach (XmlNode node in XmlHelper.SelectNodes(element, StringTable.GetString(1134))) {
                element.RemoveChild(node);
            }
            foreach (AttenuatorSetting setting in inputSettings) {
                current = XmlHelper.AddElementAfter(element, StringTable.GetString(1134), current);
                setting.Save(current);
            }

            // Monitor, talkback and the battery values are written through AutoGetElement instead
            // of being removed and re-added like the list entries.
            current = XmlHelper.AutoGetElement(element, StringTable.GetString(1166));
            monitorSetting.Save(current);

            current = XmlHelper.AutoGetElement(element, StringTable.GetString(1202));
            talkbackSetting.Save(current);

            // The four battery values are nested under one battery element.
            XmlElement battery = XmlHelper.AutoGetElement(element, StringTable.GetString(1240));

            current = XmlHelper.AutoGetElement(battery, StringTable.GetString(1276));
            current.InnerText = XmlConvert.ToString(batteryVoltageOffset);
            current = XmlHelper.AutoGetElement(battery, StringTable.GetString(1306));
            current.InnerText = XmlConvert.ToString(batteryVoltageGain);
            current = XmlHelper.AutoGetElement(battery, StringTable.GetString(1332));
            current.InnerText = XmlConvert.ToString(batteryCurrentOffset);
            current = XmlHelper.AutoGetElement(battery, StringTable.GetString(1362));
            current.InnerText = XmlConvert.ToString(batteryCurrentGain);
        }

        /// <summary>
        /// The options are ignored; every value is written.
        /// </summary>
        public void Export(XmlElement element, ImportExportOption options) {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options) {
            // Nothing changes unless the Calibration flag is set in options.
            if ((options & ImportExportOption.Calibration) == 0) {
                return;
            }

            XmlElement child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1090));
            if (child != null) {
                dacOffset = Convert.ToInt16(child.InnerText);
            }

            // Nodes fill the array slots in document order. With fewer nodes, the later slots keep
            // their values. A fifth input node or sixth output node throws
            // IndexOutOfRangeException after the earlier slots have already been loaded.
            int index = 0;
            XmlNodeList inputNodes = XmlHelper.SelectNodes(element, StringTable.GetString(1134));
            foreach (XmlElement node in inputNodes) {
                inputSettings[index].Load(node);
                index++;
            }

            index = 0;
            XmlNodeList outputNodes = XmlHelper.SelectNodes(element, StringTable.GetString(1100));
            foreach (XmlElement node in outputNodes) {
                outputSettings[index].Load(node);
                index++;
            }

            child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1166));
            // child is null when the element is missing; AttenuatorSetting.Load then returns,
            // leaving the current values in place.
            monitorSetting.Load(child);

            child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1202));
            talkbackSetting.Load(child);

            // element is reused to point at the battery element. If that element is missing, all
            // four battery values stay as they were. Each battery child is optional.
            element = XmlHelper.SelectSingleNode(element, StringTable.GetString(1240));
            if (element != null) {
                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1276));
                if (child != null) {
                    batteryVoltageOffset = Convert.ToInt16(child.InnerText);
                }

                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1306));
                if (child != null) {
                    batteryVoltageGain = XmlConvert.ToSingle(child.InnerText);
                }

                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1332));
                if (child != null) {
                    batteryCurrentOffset = XmlConvert.ToInt16(child.InnerText);
                }

                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(1362));
                if (child != null) {
                    batteryCurrentGain = XmlConvert.ToSingle(child.InnerText);
                }
            }
        }

        /// <summary>
        /// Values are written to the device in this order: DAC offset, inputs, outputs, monitor and
        /// talkback, battery. A control interface that GetControlInterface cannot supply stops the
        /// sequence at that point.
        /// </summary>
        public void ApplyCalibration() {
            hardwareControl.GetControlInterface<IDacControl>().DacOffset = dacOffset;

            IInputControl inputs = hardwareControl.GetControlInterface<IInputControl>();
            for (int i = 0; i < 4; i++) {
                inputs[i].SetHardwareCalibration(inputSettings[i].Offset, inputSettings[i].Gain, inputSettings[i].Thd);
            }

            IOutputControl outputs = hardwareControl.GetControlInterface<IOutputControl>();
            for (int i = 0; i < NumberOfOutputs; i++) {
                outputs[i].SetHardwareCalibration(outputSettings[i].Offset, outputSettings[i].Gain, outputSettings[i].Thd);
            }

            IAudiometerControl audiometer = hardwareControl.GetControlInterface<IAudiometerControl>();
            // Both monitor and talkback levels are set to 0 before their calibration is written.
            audiometer.Monitor1.Level = 0;
            audiometer.TalkBack.Level = 0;

            audiometer.Monitor1.SetHardwareCalibration(monitorSetting.Offset, monitorSetting.Gain, monitorSetting.Thd);
            ((IInput)audiometer.TalkBack).SetHardwareCalibration(talkbackSetting.Offset, talkbackSetting.Gain, talkbackSetting.Thd);

            hardwareControl.GetControlInterface<IMeasurementControl>().SetBatteryHardwareCalibration(batteryVoltageOffset, batteryVoltageGain, batteryCurrentOffset, batteryCurrentGain);
        }

        public short DacOffset {
            get {
                return dacOffset;
            }
            set {
                dacOffset = value;
            }
        }

        /// <summary>
        /// The backing array is returned itself, so the list has a fixed size. Assigning to a slot
        /// changes only inputAttenuators, not the inputSettings object that Save and
        /// ApplyCalibration read. Editing the object in a slot changes both.
        /// </summary>
        public IList<IAttenuatorCalibration> InputAttenuators {
            get {
                return inputAttenuators;
            }
        }

        public IList<IAttenuatorCalibration> OutputAttenuators {
            get {
                return outputAttenuators;
            }
        }

        /// <summary>
        /// Returns whatever object monitorSetting holds now; Load replaces that object.
        /// </summary>
        public IAttenuatorCalibration MonitorAttenuator {
            get {
                return monitorSetting;
            }
        }

        public IAttenuatorCalibration TalkbackAttenuator {
            get {
                return talkbackSetting;
            }
        }

        public short BatteryVoltageOffset {
            get {
                return batteryVoltageOffset;
            }
            set {
                batteryVoltageOffset = value;
            }
        }

        public float BatteryVoltageGain {
            get {
                return batteryVoltageGain;
            }
            set {
                batteryVoltageGain = value;
            }
        }

        public short BatteryCurrentOffset {
            get {
                return batteryCurrentOffset;
            }
            set {
                batteryCurrentOffset = value;
            }
        }

        public float BatteryCurrentGain {
            get {
                return batteryCurrentGain;
            }
            set {
                batteryCurrentGain = value;
            }
        }

        /// <summary>
        /// One offset/gain/Thd triple. It reads itself from three child elements of a given element
        /// and writes itself back to them.
        /// </summary>
        class AttenuatorSetting : IAttenuatorCalibration {
            short offset;
            float gain;
            short thd;

            public AttenuatorSetting(short offsetValue, float gainValue, short thdValue) {
                Offset = offsetValue;
                Gain = gainValue;
                Thd = thdValue;
            }

            public short Offset {
                get { return offset; }
                set { offset = value; }
            }

            public float Gain {
                get { return gain; }
                set { gain = value; }
            }

            public short Thd {
                get { return thd; }
                set { thd = value; }
            }

            IEnumerable<short> offsetLimits;

            public IEnumerable<short> OffsetLimits {
                get { return offsetLimits; }
                private set { offsetLimits = value; }
            }

            IEnumerable<float> gainLimits;

            public IEnumerable<float> GainLimits {
                get { return gainLimits; }
                private set { gainLimits = value; }
            }

            IEnumerable<short> thdLimits;

            public IEnumerable<short> ThdLimits {
                get { return thdLimits; }
                private set { thdLimits = value; }
            }

            /// <summary>
            /// A null element leaves all three values unchanged. A non-null element must contain
            /// all three children, because a missing one makes child null and InnerText throws. The
            /// fields are set one at a time, so a parse failure partway through leaves the earlier
            /// fields already changed.
            /// </summary>
            public void Load(XmlElement element) {
                if (element == null) {
                    return;
                }

                XmlElement child = XmlHelper.SelectSingleNode(element, StringTable.GetString(15722));
                Offset = XmlConvert.ToInt16(child.InnerText);
                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(15738));
                Gain = XmlConvert.ToSingle(child.InnerText);
                child = XmlHelper.SelectSingleNode(element, StringTable.GetString(16054));
                Thd = XmlConvert.ToInt16(child.InnerText);
            }

            public void Save(XmlElement element) {
                XmlHelper.AutoGetElement(element, StringTable.GetString(15722)).InnerText = XmlConvert.ToString(Offset);
                XmlHelper.AutoGetElement(element, StringTable.GetString(15738)).InnerText = XmlConvert.ToString(Gain);
                XmlHelper.AutoGetElement(element, StringTable.GetString(16054)).InnerText = XmlConvert.ToString(Thd);
            }

        }

    }
}
