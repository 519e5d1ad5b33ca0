/*
 * Keeps one XML settings document in memory. It is read from a file in a directory under the
 * common application data folder. Reload replaces the content, falls back to built-in XML from
 * Resources when the file cannot be loaded, refreshes Root and raises SettingsReloaded. Save
 * writes the document back to the same path.
 */
using System;
using System.IO;
using System.Xml;

using ResourceStrings;
using ZenveNo.GeneralHardware;
using ZALNERO.Thor.Common.Hardware.Properties;

namespace LocalSettingsStore {
    class LocalSettingsStore2 : ILocalSettings {
        /// <summary>
        /// The shared instance loads its settings at once. No handler can be attached during
        /// construction, so that first load raises no event.
        /// </summary>
        public static readonly LocalSettingsStore2 Instance = new LocalSettingsStore2();
        string directory;
        readonly XmlDocument document;
        XmlElement root;

        public LocalSettingsStore2() {
            document = new XmlDocument();
            // With no resolver, loading does not fetch external resources that the XML refers to.
            document.XmlResolver = null;
            directory = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            directory += StringTable.GetString(748);
            Reload();
        }

        public string LocalSettingsDirectory {
            get {
                return directory;
            }
            set {
                directory = value;
                // The separator string is appended only when missing, then the settings are
                // reloaded from the new directory.
                if (!directory.EndsWith(StringTable.GetString(1388))) {
                    directory += StringTable.GetString(1388);
                }

                Reload();
            }
        }

        public XmlElement Root {
            get {
                return root;
            }
        }

        public void Reload() {
            try {
                document.Load(directory + StringTable.GetString(1394));
            }
            catch (Exception) {
                document.LoadXml(Resources.fwFXjUOcKB());
            }

            // Root is reassigned on every reload, so elements taken from it earlier belong to the
            // replaced content.
            root = document.DocumentElement;
            if (SettingsReloaded != null) {
                SettingsReloaded();
            }
        }

        public void Save() {
            // The directory is created first so the save does not fail when it is missing.
            // CreateDirectory does nothing if it already exists.
            Directory.CreateDirectory(directory);
            document.Save(directory + StringTable.GetString(1394));
        }

        public void Export(XmlElement element) {
            throw new NotSupportedException();
        }

        public event ReloadedDelegate SettingsReloaded;
    }
}
