/*
 * Reads the output transducer types from a hardware XML file under the common application data
 * folder once, at construction, and lists the .wav files in a sound-files folder beside it.
 * IsSupportedSuiteVersion combines these with a registry version value. It returns true only when
 * that value parses as a Version, at least one wave file exists, and neither output is None.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;

using System.Xml;

using ZenveNo.XmlTools;
using ZenveNo.GeneralHardware;
using ZenveNo.GeneralHardware.HitRem;
using Microsoft.Win32;

using MagnumHardware;

namespace App.HitRem
{
    internal class HitRemSettings : IHardwareSettings
    {
        #region IHardwareSettings Members

        /// <summary>
        /// Initializes an instance of the <see cref="HitRemSettings"/> class.
        /// </summary>
        public HitRemSettings()
        {
            string strHardwareControlFileName = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Valranix Design Incorporated\\Hardware.xml";

            // Both sides start as None, so a missing, unreadable or unrecognized file leaves them
            // None, and IsSupportedSuiteVersion then reports the suite as unsupported.
            LeftOutput = OutputTransducer.None;
            RightOutput = OutputTransducer.None;

            try
            {
                if (File.Exists(strHardwareControlFileName))
                {
                    XmlDocument oDocument = new XmlDocument();
                    oDocument.Load(strHardwareControlFileName);
                    // The default is an empty string, which TryParseTransducer maps to None for
                    // both sides.
                    string transducers = XmlHelper.ReadValue(oDocument.DocumentElement, Strings.Node_OutputTransducers, "");

                    LeftOutput = TryParseTransducer(transducers, true);
                    RightOutput = TryParseTransducer(transducers, false);
                }
            }
            catch
            {
                // The catch hides any problems reading the Hardware.xml file
                // The IsSupportedSuiteVersion method will return false if the LeftOutput and RightOutput aren't calibrated
            }
        }

        public IEnumerable<string> AvailableWaveFiles
        {
            get
            {
                string strSoundFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Valranix Design Incorporated\\SoundFiles";

                // The folder is scanned again on every read, with no caching, and a missing folder
                // gives an empty sequence instead of an exception.
                return Directory.Exists(strSoundFilesFolder) ? Directory.GetFiles(strSoundFilesFolder, "*.wav") : Enumerable.Empty<string>();
            }
        }

        private OutputTransducer leftOutput;
        public OutputTransducer LeftOutput
        {
            get { return leftOutput; }
            private set {leftOutput = value; }
        }

        private OutputTransducer rightOutput;
        public OutputTransducer RightOutput
        {
            get { return rightOutput; }
            private set { rightOutput = value; }
        }

        /// <summary>
        /// Determines whether this hardware supports the current suite version.
        /// </summary>
        /// <param name="supportedVersion">Maximum supported version.</param>
        /// <returns>True if this is a supported suite.</returns>
        public bool IsSupportedSuiteVersion(out Version supportedVersion)
        {
            // The out parameter must be set on every path, and it stays null when the registry key
            // or value is absent.
            supportedVersion = null;
            RegistryKey registry32 = Registry.LocalMachine.OpenSubKey(@"Software\Valranix Design");
            if (registry32 == null)
            {
                return false;
            }

            object value = registry32.GetValue("CurrentVersion");
            if (value == null)
            {
                return false;
            }

            try
            {
                // The Version constructor throws on malformed text such as "abc" or "1", and the
                // catch turns that into false with supportedVersion still null. Once parsing
                // succeeds, the version stays set even if a later check returns false.
                supportedVersion = new Version(value.ToString());
                // The checks run in order (wave files, then left, then right), and the first one
                // that fails returns false.
                if (!AvailableWaveFiles.Any())
                {
                    return false;
                }

                if (LeftOutput == OutputTransducer.None)
                {
                    return false;
                }

                if (RightOutput == OutputTransducer.None)
                {
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Each recognized string fixes the types for both sides, and the left flag picks which
        /// side to return. For example, "LeftOnly8RightOnly7" gives Type8 when left is true and
        /// Type7 otherwise. Any other string, including an empty one, gives None.
        /// </summary>
        private static OutputTransducer TryParseTransducer(string value, bool left)
        {
            switch (value)
            {
                case "LeftOnly7RightOnly8":
                    return left ? OutputTransducer.Type7 : OutputTransducer.Type8;

                case "LeftOnly8RightOnly7":
                    return left ? OutputTransducer.Type8 : OutputTransducer.Type7;

                case "LeftRightMatch":
                    return left == false ? OutputTransducer.Type7 : OutputTransducer.Type8;

                default:
                    return OutputTransducer.None;
            }
        }

        #endregion
    }
}
