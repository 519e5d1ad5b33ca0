/*
 * Keeps the program-wide filter mode in GeneralSettings.xml, inside a directory the caller names,
 * apart from any protocol. LoadSettings reads the file only if it exists and passes the current
 * value along to XmlHelper.ReadValue. SaveSettings rewrites the whole file and then raises
 * SettingsSaved with this object.
 */
using System.IO;
using System.Xml;
using ZALNERO.AUD.AUDCommon.Enums;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// Settings of the program that belong to no protocol, kept in GeneralSettings.xml.
    /// </summary>
    public class GeneralSettings
    {
        private const string FileName = "GeneralSettings.xml";

        public event SettingsSavedDelegate SettingsSaved;

        public FilterMode FilterMode { get; set; }

        /// <summary>
        /// Without a settings file in directory the defaults stay.
        /// </summary>
        public void LoadSettings(string directory)
        {
            string fileName = Path.Combine(directory, FileName);
            if (!File.Exists(fileName))
            {
                return;
            }
            XmlDocument document = new XmlDocument();
            // If the file is not well-formed XML, XmlDocument.Load throws and nothing here catches
            // it.
            document.Load(fileName);
            FilterMode = XmlHelper.ReadValue(document.DocumentElement, "FilterMode", FilterMode);
        }

        public void SaveSettings(string directory)
        {
            XmlDocument document = XmlHelper.CreateDocument("GeneralSettings");
            XmlHelper.AddElement(document.DocumentElement, "FilterMode", FilterMode.ToString());
            document.Save(Path.Combine(directory, FileName));

            // The event fires only after document.Save returns, so a save that throws notifies no
            // subscriber.
            if (SettingsSaved != null)
            {
                SettingsSaved(this);
            }
        }
    }
}
