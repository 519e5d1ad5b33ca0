/*
 * Holds local settings as one XML document read from a file under common application data, named
 * after the object's full type name, with a built-in default used whenever that file can't be
 * loaded. Reload is the single loading path: the constructor and the directory setter both call
 * it, and it refreshes Root and raises SettingsReloaded. Save writes the document back to the same
 * path, creating the directory if needed.
 */
using ZenveNo.GeneralHardware;
using System;
using System.IO;
using System.Xml;

namespace LocalSettingsStore
{
    class LocalSettingsFile : ILocalSettings
    {
        /// <summary>
        /// Shared object; building it reads the settings through Reload.
        /// </summary>
        public static readonly LocalSettingsFile Instance = new LocalSettingsFile();
        private string m_localSettingsDirectory;
        private XmlDocument m_settings;
        private XmlElement m_root;

        private event ReloadedDelegate m_SettingsReloaded;

        public LocalSettingsFile()
        {
            m_settings = new XmlDocument();
            m_localSettingsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            m_localSettingsDirectory += "\\HIT_REMCORE_LOCAL_SETTINGS\\";
            Reload();
        }

        #region ILocalSettings Members

        public string LocalSettingsDirectory
        {
            get
            {
                return m_localSettingsDirectory;
            }
            set
            {
                m_localSettingsDirectory = value;
                // Adds a missing trailing separator, so "D:\cfg" becomes "D:\cfg\", then reloads
                // from the new directory.
                if (!m_localSettingsDirectory.EndsWith("\\"))
                {
                    m_localSettingsDirectory += "\\";
                }
                Reload();
            }
        }

        public XmlElement Root { get { return m_root; } }

        public void Reload()
        {
            try
            {
                m_settings.Load(m_localSettingsDirectory + GetType().FullName + ".xml");
            }
            catch (Exception)
            {
                // Any load failure, such as a missing file or malformed XML, falls back to the
                // embedded default.
                m_settings.LoadXml(ZALNERO.Magnum.Hardware.MagnumHardware.Properties.Resources.MagnumHardwareLocalSettingsDefault);
            }
            m_root = m_settings.DocumentElement;
            if (m_SettingsReloaded != null)
            {
                m_SettingsReloaded();
            }
        }

        public void Save()
        {
            if (!Directory.Exists(m_localSettingsDirectory))
            {
                Directory.CreateDirectory(m_localSettingsDirectory);
            }
            m_settings.Save(m_localSettingsDirectory + GetType().FullName + ".xml");
        }

        public void Export(XmlElement node)
        {
            // Copies only the document's concatenated text, replacing the node's children; the
            // root's attributes are copied next.
            node.InnerText = m_settings.InnerText;
            if (m_root != null)
            {
                foreach (XmlAttribute attribute in m_root.Attributes)
                {
                    node.SetAttribute(attribute.Name, attribute.Value);
                }
            }
        }

        public event ReloadedDelegate SettingsReloaded
        {
            add
            {
                m_SettingsReloaded += value;
            }
            remove
            {
                m_SettingsReloaded -= value;
            }
        }

        #endregion
    }
}
