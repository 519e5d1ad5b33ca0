using System;

using System.Xml;

using ZenveNo.XmlTools;

using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;

using MagnumHardware;

namespace App.Calibration
{
	/// <summary>
	/// Contains calibration information.
	/// </summary>
	class CalibrationInfo : ICalibrationNode, ICalibrationInformation
	{
        /// <summary>
        /// XPath to node that contains this nodes information. 
        /// </summary>
        public string XPath
        {
            get;
            set;
        }

	    /// <summary>
	    /// Specifies which elements of the status should be imported/exported
	    /// </summary>
	    public ImportExportOption Options
	    {
	        get { return ImportExportOption.All; }
	    }

        #region Data

	    /// <summary>
		/// Data for last calibration date.
		/// </summary>
		DateTime lastCalibrationDate;

		/// <summary>
		/// Data for next calibraiton date.
		/// </summary>
		DateTime nextCalibrationDate;

		/// <summary>
		/// Data for main calibration contact name.
		/// </summary>
		string calibrationContact;

		#endregion // Data

		#region Constructor

		/// <summary>
		/// Creates a new instance of CalibrationInfo.
		/// </summary>
		public CalibrationInfo()
		{
		    this.XPath = Strings.Node_Application;
		}

		#endregion // Constructor

		#region ICalibrationNode Members

		/// <summary>
		/// Loads hardware specific settings from the provided xml node.
		/// </summary>
		/// <param name="node">Xml Node that contains the xml-serialized data.</param>
		public void Load(XmlElement node)
		{
			// The last calibration date is an attribute on the document root, not on this node, so
			// it is shared by the whole file rather than scoped to XPath.
			string LastCalDateString = node.OwnerDocument.DocumentElement.GetAttribute(XmlAttribute_Pieces.LastCalibrationDateAttribute);
			// A missing attribute reads as an empty string; it falls back to 1 January 2000 so the
			// date is always set.
			if (LastCalDateString == "")
			{
				// Default time.
				lastCalibrationDate = new DateTime(2000, 1, 1);
			}
			else
			{
				lastCalibrationDate = XmlConvert.ToDateTime(LastCalDateString, XmlDateTimeSerializationMode.Local);
			}

			// Next calibration date is a year from now by defalt
			nextCalibrationDate = DateTime.Now.AddYears(1);

			calibrationContact = "";

		    // Import only overwrites the contact and next date when their elements exist, so the
		    // defaults above survive for absent elements.
		    Import(node, ImportExportOption.All);
		}

		/// <summary>
		/// Save node information
		/// </summary>
		/// <param name="node">Xml Node that will contains the xml-serialized data.</param>
		public void Save(XmlElement node)
		{
		    // Saving stamps the current time as the last calibration date, not the value read by
		    // Load, so every save counts as a calibration.
		    string sTime = XmlConvert.ToString(DateTime.Now, Strings.Format_DateTime);
			node.OwnerDocument.DocumentElement.SetAttribute(XmlAttribute_Pieces.LastCalibrationDateAttribute, sTime);

			// AutoGetElement is used so a repeated save reuses the child element instead of adding
			// a duplicate.
			XmlHelper.AutoGetElement(node, Strings.Node_NextCalibrationDate).InnerText = XmlConvert.ToString(nextCalibrationDate, Strings.Format_DateTime);
			XmlHelper.AutoGetElement(node, Strings.Node_CalibrationContact).InnerText = calibrationContact;
        }

        /// <summary>
        /// Saves this node to an xml node.
        /// </summary>
        /// <param name="node">Xml node that will be this node child.</param>
        /// <param name="options">Export options.</param>
        public void Export(XmlElement node, ImportExportOption options)
        {
            // Options are ignored; export always writes everything, matching Options returning
            // All.
            Save(node);
        }

        /// <summary>
        /// Takes this nodes data from the provided node
        /// </summary>
        /// <param name="node">Xml node that contains this nodes data.</param>
        /// <param name="options">Import options.</param>
        public void Import(XmlElement node, ImportExportOption options)
        {
            XmlElement calibrationContactNode = XmlHelper.SelectSingleNode(node, Strings.Node_CalibrationContact);
            if (calibrationContactNode != null)
            {
                calibrationContact = calibrationContactNode.InnerText;
            }

            // An empty string means the element is absent, which keeps the default set in Load.
            string sNextCalDateString = XmlHelper.ReadValue(node, Strings.Node_NextCalibrationDate, "");
            if (sNextCalDateString != "")
            {
                // Parsed as local time, mirroring how Load reads the last calibration date.
                nextCalibrationDate = XmlConvert.ToDateTime(sNextCalDateString, XmlDateTimeSerializationMode.Local);
            }
        }
		
		#endregion //ICalibrationNode Members

		#region ICalibrationInformation Members

		/// <summary>
		/// Gets last calibration date.
		/// </summary>
		public DateTime LastCalibrationDate
		{
			get { return lastCalibrationDate; }
		}

		/// <summary>
		/// Gets or sets next calibration date.
		/// </summary>
		public DateTime NextCalibrationDate
		{
			get { return nextCalibrationDate; }
			set { nextCalibrationDate = value; }
		}

		/// <summary>
		/// Gets or sets name of main calibration contact.
		/// </summary>
		public string CalibrationContact
		{
			get { return calibrationContact; }
			set { calibrationContact = value; }
		}

		#endregion //ICalibrationInformation Members
	}
}
