/*
 * Builds fixed file locations under the machine-wide CommonApplicationData folder. Only the base
 * path uses Path.Combine. The other paths append backslash-separated segments as plain strings, so
 * they assume Windows separators. Each getter recomputes its path on every access.
 */
using System;
using System.IO;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal static class FilePaths
    {
        public static string ApplicationDataPath
        {
            get
            {
                // CommonApplicationData is shared by all users of the machine, so every account
                // reads and writes the same files.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"Evrovex\AC440 Plug-in for AuditBase");
            }
        }

        public static string ProtocolFilename
        {
            get
            {
                // "AUD" is a subfolder shared with ProtocolSchemaFilename; Levels, ViewLocations
                // and ApplicationConfiguration sit directly in the base folder.
                return ApplicationDataPath + @"\AUD\Protocol.xml";
            }
        }

        public static string ProtocolSchemaFilename
        {
            get
            {
                return ApplicationDataPath + @"\AUD\AUDSettings.xsd";
            }
        }

        public static string ApplicationConfigurationFilename
        {
            get
            {
                return ApplicationDataPath + @"\ApplicationConfiguration.xml";
            }
        }

        public static string ViewLocations
        {
            get
            {
                return ApplicationDataPath + @"\ViewLocations.xml";
            }
        }

        public static string Levels
        {
            get { return ApplicationDataPath + @"\Levels.xml"; }
        }
    }
}
