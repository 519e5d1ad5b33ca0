using System;
using System.Collections.Generic;

using System.Xml;

using ZenveNo.XmlTools;

using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;

using ZenveNo.HardwareControl;
using ZenveNo.HardwareControl.Hardware;

using MagnumHardware;

namespace App.AttenuatorCalibration
{
    /// <summary>
    /// Contains everything needed to calibration a hardware device.
    /// </summary>
    class AttenuatorCalibrationSet : IHardwareCalibration, ICalibrationNode
    {
        #region Data

        readonly IHardwareControl control;

        #region Attenuator Calibration

        /// <summary>
        /// Notes calibration information.
        /// </summary>
        sealed class AttenuatorCalibration2 : IAttenuatorCalibration
        {
            #region Data

            /// <summary>
            /// Data for DAC offset.
            /// </summary>
            short offset;

            /// <summary>
            /// Data for DAC gain.
            /// </summary>
            float gain;

	        /// <summary>
            /// Data for offset limits.
            /// </summary>
            IEnumerable<short> offsetLimits;

            /// <summary>
            /// Data for gain limits.
            /// </summary>
            IEnumerable<float> gainLimits;

            /// <summary>
            /// Data for THD limits.
            /// </summary>
            IEnumerable<short> thdLimits;

            #endregion //Data

            #region Constructor

            /// <summary>
            /// Creates a new instance of AttenuatorCalibration2.
            /// </summary>
            public AttenuatorCalibration2()
            {
                // Same fallback values that Load applies when stored data is rejected.
                this.Gain = 1.005f;
                this.Offset = 4040;
            }

            #endregion //Constructor

            #region IAttenuatorCalibration Members


            /// <summary>
            /// Gets or sets DAC offset.
            /// </summary>
            public short Offset
            {
                get
                {
                    return offset;
                }
                set
                {
                    offset = value;
                }
            }

            /// <summary>
            /// Gets or sets DAC gain.
            /// </summary>
            public float Gain
            {
                get
                {
                    return gain;
                }
                set
                {
                    gain = value;
                }
            }

            /// <summary>
            /// Gets sor sets THD.
            /// </summary>
            public short Thd
            {
                get
                {
                    // THD is not tracked for this hardware: reads are always 0 and writes are
                    // discarded.
                    return 0;
                }
                set
                {
                }
            }

            /// <summary>
            /// Gets DAC offset limits.
            /// </summary>
            public IEnumerable<short> OffsetLimits
            {
                get
                {
                    // No code shown sets the limit collections, so these getters return null.
                    return offsetLimits;
                }
                private set
                {
                    offsetLimits = value;
                }
            }

            /// <summary>
            /// Gets DAC gain limits.
            /// </summary>
            public IEnumerable<float> GainLimits
            {
                get
                {
                    return gainLimits;
                }
                private set
                {
                    gainLimits = value;
                }
            }

            /// <summary>
            /// Gets THD limits.
            /// </summary>
            public IEnumerable<short> ThdLimits
            {
                get
                {
                    return thdLimits;
                }
                private set
                {
                    thdLimits = value;
                }
            }

            #endregion //IAttenuatorCalibration Members

            /// <summary>
            /// Takes this nodes data from the provided node
            /// </summary>
            /// <param name="node">Xml node that contains this nodes data.</param>
            public void Load(XmlElement node)
            {
                // A null node leaves the current offset and gain unchanged.
                if (node == null)
                {
                    return;
                }

                // The defaults from Strings are used only when the element is missing; an element
                // with text that does not parse makes XmlConvert throw.
                this.Offset = XmlConvert.ToInt16(XmlHelper.ReadValue(node, Strings.Node_DacOffset, Strings.Default_DacOffset));
                this.Gain = XmlConvert.ToSingle(XmlHelper.ReadValue(node, Strings.Node_DacGain, Strings.Default_DacGain));

                // Rejects a zero offset or gain and any offset above 4095, the largest 12-bit
                // value, and resets both together so a bad pair is never half-kept. A negative
                // offset passes this check.
                if (this.Offset == 0 || this.Gain == 0 || this.Offset > 4095)
                {
                    this.Offset = 4040;
                    this.Gain = 1.005f;
                }
            }

            /// <summary>
            /// Saves this node to an xml node.
            /// </summary>
            /// <param name="node">Xml node that will be this node child.</param>
            public void WriteXml(XmlElement node)
            {
                // XmlConvert writes culture-invariant text, so the file reads back the same on any
                // locale.
                XmlHelper.AutoGetElement(node, Strings.Node_DacOffset).InnerText = XmlConvert.ToString(this.Offset);
                XmlHelper.AutoGetElement(node, Strings.Node_DacGain).InnerText = XmlConvert.ToString(this.Gain);
            }
        }

        #endregion

        /// <summary>
        /// Holds attenuators.
        /// </summary>
        AttenuatorCalibration2[] attenuators;

        /// <summary>
        /// Holds output attenuators.
        /// </summary>
        IAttenuatorCalibration[] outputs;

        /// <summary>
        /// Holds XPath value.
        /// </summary>
        string xpath;

        #endregion //Data

        #region Constructor

        /// <summary>
        /// Creates a new instance of AttenuatorCalibrationSet.
        /// </summary>
        public AttenuatorCalibrationSet(IHardwareControl owner)
        {
            // Kept only so ApplyOutputCalibration can reach the output control.
            this.control = owner;

            // Exactly two channels; Import, Load, Save and ApplyOutputCalibration all assume this
            // count.
            attenuators = new AttenuatorCalibration2[2];
            outputs = new IAttenuatorCalibration[2];

            for (int i = 0; i < 2; i++)
            {
                // Both arrays hold the same objects, so edits made through OutputAttenuators are
                // what Save and ApplyOutputCalibration use.
                outputs[i] = attenuators[i] = new AttenuatorCalibration2();
            }

            this.XPath = Strings.Node_DAC;
        }

        #endregion //Constructor

        #region IHardwareCalibration Members

        /// <summary>
        /// Gets DAC offset.
        /// </summary>
        public short DacOffset
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets input attenuators.
        /// </summary>
        public IList<IAttenuatorCalibration> InputAttenuators
        {
            // A new empty array on each call; this hardware has no input attenuators.
            get { return new IAttenuatorCalibration[0]; }
        }

        /// <summary>
        /// Gets output attenuators.
        /// </summary>
        public IList<IAttenuatorCalibration> OutputAttenuators
        {
            // The array itself is returned, so callers can replace entries in it; attenuators
            // would not see the replacement.
            get { return outputs; }
        }

        /// <summary>
        /// Gets monitor attenuator.
        /// </summary>
        public IAttenuatorCalibration MonitorAttenuator
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Gets talkback attenuator.
        /// </summary>
        public IAttenuatorCalibration TalkbackAttenuator
        {
            get { throw new NotSupportedException(); }
        }

        public short BatteryVoltageOffset
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public float BatteryVoltageGain
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public short BatteryCurrentOffset
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public float BatteryCurrentGain
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        #endregion //IHardwareCalibration Members

        #region ICalibrationNode Members

        /// <summary>
        /// Gets or sets xpath that point to this node.
        /// </summary>
        public string XPath
        {
            get { return xpath; }
            set { xpath = value; }
        }

	    /// <summary>
	    /// Specifies which elements of the status should be imported/exported
	    /// </summary>
	    public ImportExportOption Options
	    {
	        get { return ImportExportOption.CalibrationData; }
	    }

	    /// <summary>
		/// Loads hardware specific settings from the provided xml node.
		/// </summary>
		/// <param name="node">Xml Node that contains the xml-serialized data.</param>
		public void Load(XmlElement node)
		{
            for (int i = 0; i < 2; i++)
            {
                // These reset values (4000, 1.0) differ from the constructor defaults (4040,
                // 1.005); a channel with no stored node keeps 4000 and 1.0 after Load.
                attenuators[i].Offset = 4000;
                attenuators[i].Gain = 1.0F;
            }

		    // Import is called with All, so loading always reads calibration data whatever Options
		    // says.
		    Import(node, ImportExportOption.All);
		}

		/// <summary>
		/// Save node information
		/// </summary>
		/// <param name="node">Xml Node that will contains the xml-serialized data.</param>
        public void Save(XmlElement node)
        {
            // Old channel elements are removed first so that repeated saves do not pile up entries
            // and channel order stays index-based.
            foreach (XmlNode aChild in XmlHelper.SelectNodes(node, Strings.Node_DAC))
            {
                node.RemoveChild(aChild);
            }

            // One element per channel, in array order; Import maps them back by position.
            foreach (AttenuatorCalibration2 o in attenuators)
            {
                o.WriteXml(XmlHelper.AddElement(node, Strings.Node_DAC));
            }
        }

        /// <summary>
        /// Saves this node to an xml node.
        /// </summary>
        /// <param name="node">Xml node that will be this node child.</param>
        /// <param name="options">Export options.</param>
        public void Export(XmlElement node, ImportExportOption options)
        {
            Save(node);
        }

        /// <summary>
        /// Takes this nodes data from the provided node
        /// </summary>
        /// <param name="node">Xml node that contains this nodes data.</param>
        /// <param name="options">Import options.</param>
        public void Import(XmlElement node, ImportExportOption options)
        {
            // Skips the whole node when the calibration-data flag is not requested.
            if ((options & ImportExportOption.CalibrationData) == ImportExportOption.None)
            {
                // This node contains calibration data, so if it is not currently being imported, just skip the rest
                return;
            }

            XmlNodeList channelNodes = XmlHelper.SelectNodes(node, Strings.Node_DAC);
            int calibrationsIndex = 0;
            // Channels are matched by document order. A third channel element would run past the
            // two-slot array and throw; with fewer elements, later channels keep their earlier
            // values.
            foreach (XmlElement channelHW in channelNodes)
            {
                attenuators[calibrationsIndex].Load(channelHW);
                calibrationsIndex++;
            }
        }

	    #endregion //ICalibrationNode Members

        #region Control Implementation

        internal void ApplyOutputCalibration()
        {
            IOutputControl oControl = control.GetControlInterface<IOutputControl>();

            // Channel index 0 and 1 map directly to output groups; the third argument passes a
            // fixed 0 for THD.
            for (int sGroup = 0; sGroup < 2; sGroup++)
            {
                oControl[sGroup].SetHardwareCalibration(attenuators[sGroup].Offset, attenuators[sGroup].Gain, 0);
            }
        }

        #endregion
    }
}
