using System.Collections.Generic;
using System.IO;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDCommon.SpeechWaveData {
    /// <summary>
    /// Manages the speech-in-noise material
    /// </summary>
    public class SpeechDataManager {
        readonly List<SpeechCD> cds;

        /// <summary>
        /// Each subdirectory of RootPath becomes one CD, but no CD files are read until their
        /// properties are used. A null file system or missing root gives an empty list.
        /// </summary>
        public SpeechDataManager(IFileSystem fileSystem) {
            cds = new List<SpeechCD>();
            if (fileSystem == null)
                return;
            string[] fileNames;
            try {
                fileNames = fileSystem.GetDirectories(fileSystem.RootPath);
            } catch (DirectoryNotFoundException) {
                return;
            }

            foreach (var item in fileNames) {
                // Keeps the last path segment, so "Root\CD1" (and "Root\/CD1" on mono) gives "CD1".
                // With no separator ind is -1 and the whole string is kept.
                int ind = item.LastIndexOfAny(new[] { '\\', Path.DirectorySeparatorChar });
                string cdName = item.Substring(ind + 1, item.Length - ind - 1);
                cds.Add(new SpeechCD(cdName, fileSystem));
            }
        }

        public IEnumerable<SpeechCD> AvailebelCDs {
            get {
                return cds;
            }
        }
    }

    /// <summary>
    /// Represents a information about the different phonemes and their associated sound file for a specific cd and test flavour.
    /// </summary>
    public class SpeechFragment {
        readonly string word;
        int noOfPhom = 3;
        readonly string fileName;
        readonly ZenveNo.GeneralSuiteAndModuleInterface.EarSide primaryChannel = ZenveNo.GeneralSuiteAndModuleInterface.EarSide.Left;

        public SpeechFragment(XmlNode data, int index) {
            // The word and filename attributes must be present, or reading Value throws.
            word = data.Attributes["word"].Value;
            fileName = data.Attributes["filename"].Value;
            // A single leading ".\" is removed. Otherwise all leading dots and backslashes are
            // trimmed, so "..\a.wav" becomes "a.wav".
            fileName = fileName.StartsWith(@".\", System.StringComparison.CurrentCultureIgnoreCase) ? fileName.Substring(@".\".Length) : fileName.TrimStart('.', '\\');
            if (data.Attributes["PrimaryChannel"] != null && data.Attributes["PrimaryChannel"].Value == "Right") {
                primaryChannel = ZenveNo.GeneralSuiteAndModuleInterface.EarSide.Right;
            }
            if (data.Attributes["phonems"] != null) {
                int temp;
                int.TryParse(data.Attributes["phonems"].Value, out temp);
                // Only 1 to 4 phonemes are accepted. A missing, unparsable or out-of-range value
                // keeps 3.
                if (temp > 0 && temp < 5) {
                    noOfPhom = temp;
                }
            }
            this.Index = index;
        }

        public ZenveNo.GeneralSuiteAndModuleInterface.EarSide PrimaryChannel {
            get { return primaryChannel; }
        }

        public string FileName {
            get { return fileName; }
        }

        public string Word {
            get { return word; }
        }

        /// <summary>
        /// Phomemes in the word. Should be 3.
        /// </summary>
        public int NumberOfPhonemes { 
            get { return noOfPhom; }
        }

        public int Index { get; private set; }
    }
}
