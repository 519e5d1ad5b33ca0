/*
 * Holds the last and next calibration dates and the calibration contact, and moves them to and
 * from calibration XML, writing dates as local-time XML date strings. Load sets all three fields
 * from the element, falling back to defaults, while Import changes only the next date and the
 * contact, and only where the element has them. The last date changes only through Load or a
 * stamping Save.
 */
using System;
using System.Xml;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HardwareCalibration;
using ZenveNo.XmlTools;

namespace ZenveNo.AudiometerCore.Calibration
{
    /// <summary>
    /// When the device was calibrated, when it is due again and who calibrates it.
    /// </summary>
    public class CalibrationInformation : ICalibrationNode, ICalibrationInformation
    {
        private readonly bool stampOnSave;
        private DateTime lastCalibrationDate = new DateTime(2000, 1, 1);
        /// <summary>
        /// Unless loaded or imported, the next due date is one year after the object was created.
        /// </summary>
        private DateTime nextCalibrationDate = DateTime.Now.AddYears(1);
        private string calibrationContact = "";

        /// <param name="stampOnSave">Whether every save counts as a calibration and sets the last calibration date.</param>
        public CalibrationInformation(bool stampOnSave)
        {
            this.stampOnSave = stampOnSave;
            XPath = "CalibrationInformation";
        }

        public string XPath { get; set; }

        public ImportExportOption Options
        {
            get { return ImportExportOption.All; }
        }

        public DateTime LastCalibrationDate
        {
            get { return lastCalibrationDate; }
        }

        public DateTime NextCalibrationDate
        {
            get { return nextCalibrationDate; }
            set { nextCalibrationDate = value; }
        }

        public string CalibrationContact
        {
            get { return calibrationContact; }
            set { calibrationContact = value; }
        }

        public void Load(XmlElement element)
        {
            string last = XmlHelper.ReadValue(element, "LastCalibrationDate", "");
            // A missing or empty last date falls back to the same fixed default the field starts
            // with.
            lastCalibrationDate = last == "" ? new DateTime(2000, 1, 1) : XmlConvert.ToDateTime(last, XmlDateTimeSerializationMode.Local);
            nextCalibrationDate = DateTime.Now.AddYears(1);
            calibrationContact = "";
            Import(element, ImportExportOption.All);
        }

        public void Save(XmlElement element)
        {
            // Export calls Save, so with stamping on, an export also sets the last calibration
            // date to now before writing it.
            if (stampOnSave)
                lastCalibrationDate = DateTime.Now;
            XmlHelper.AutoGetElement(element, "LastCalibrationDate").InnerText = XmlConvert.ToString(lastCalibrationDate, XmlDateTimeSerializationMode.Local);
            XmlHelper.AutoGetElement(element, "NextCalibrationDate").InnerText = XmlConvert.ToString(nextCalibrationDate, XmlDateTimeSerializationMode.Local);
            XmlHelper.AutoGetElement(element, "CalibrationContact").InnerText = calibrationContact;
        }

        public void Export(XmlElement element, ImportExportOption options)
        {
            Save(element);
        }

        public void Import(XmlElement element, ImportExportOption options)
        {
            XmlElement contact = XmlHelper.SelectSingleNode(element, "CalibrationContact");
            // The contact is taken whenever its element exists, so an empty element clears it,
            // while an empty next date is skipped and keeps the current one.
            if (contact != null)
                calibrationContact = contact.InnerText;
            string next = XmlHelper.ReadValue(element, "NextCalibrationDate", "");
            if (next != "")
                nextCalibrationDate = XmlConvert.ToDateTime(next, XmlDateTimeSerializationMode.Local);
        }
    }
}
