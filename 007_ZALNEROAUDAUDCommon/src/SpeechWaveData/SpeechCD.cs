/*
 * Holds one speech material folder by name and reads its parameter.txt XML on first use of
 * NotCalibrated, Tracks or WaveFileCalibrationLevel, filling the track list and the calibration
 * level. Reads that throw are retried with growing pauses and rethrown after five failures. A
 * missing or empty file ends loading without marking it read, so the next property access tries
 * again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDCommon.SpeechWaveData {
    /// <summary>
    /// Represents a CD with Speech-in-noise test material.
    /// Each CD should be a separate instance of this class
    /// </summary>
    public class SpeechCD {

        double wafeFileCalibrationLevel = 10;
        bool fileCalibrated = false;
        readonly List<SpeechTrack> tracks;

        readonly string name;
        readonly IFileSystem folder;
        bool fileRead = false;

        /// <summary>
        /// Name of the cd. May include relative path.
        /// </summary>
        public string Name {
            get { return name; }
        }

        /// <summary>
        /// A null file system or an empty name leaves name and folder unset, so loading returns at
        /// once and the properties keep their defaults: level 10, no tracks, not flagged.
        /// </summary>
        public SpeechCD(string cdMame, IFileSystem fileSystem) {
            tracks = new List<SpeechTrack>();
            if (fileSystem == null)
                return;
            if (string.IsNullOrEmpty(cdMame))
                return;
            name = cdMame;
            folder = fileSystem;
        }

        void LoadParameterFile() {
            if (fileRead || folder == null)
                return;

            int failTry = 0;
            while (failTry < 5) {
                try {
                    byte[] fileinword = folder.GetFile(folder.RootPath + name + @"\parameter.txt");
                    if (fileinword == null || fileinword.Length == 0)
                        break;
                    XmlDocument pathfile = XmlHelper.Load(fileinword);

                    // A file without a maxLevel element throws on the [0] index; that exception is
                    // caught below and counts as a failed try.
                    XmlAttribute att = XmlHelper.SelectNodes(pathfile.DocumentElement, "maxLevel")[0].Attributes["waveFileCalibrationLevel"];
                    if (att != null) {
                        wafeFileCalibrationLevel = XmlConvert.ToDouble(att.Value);
                    }
                    // XmlConvert accepts "INF", so an infinite level is treated like a missing
                    // attribute: the flag is set and the level becomes 39.
                    if (att == null || double.IsInfinity(wafeFileCalibrationLevel)) {
                        fileCalibrated = true;
                        wafeFileCalibrationLevel = 39;
                    }

                    foreach (XmlNode node in XmlHelper.SelectNodes(pathfile.DocumentElement, @"track")) {
                        tracks.Add(new SpeechTrack(node));
                    }
                    fileRead = true;
                    break;
                } catch (Exception) {
                    failTry++;
                    // Pauses grow by 500 ms per failure: 1000, 1500, 2000, 2500 and 3000 ms, the
                    // last coming just before the rethrow on the fifth failure.
                    Thread.Sleep(500 + failTry * 500);
                    folder.GetDirectories(folder.RootPath);
                    if (failTry >= 5) {
                        throw;
                    }
                }
            }
        }


        /// <summary>
        /// Are the level data in the files reliable or not
        /// </summary>
        public bool NotCalibrated {
            get {
                if (!fileRead) this.LoadParameterFile();
                return fileCalibrated;
            }
        }

        /// <summary>
        /// All the different test instantiations on this cd
        /// </summary>
        public List<SpeechTrack> Tracks { 
            get { 
                if (!fileRead) LoadParameterFile();
                return tracks; 
            } 
        }

        /// <summary>
        /// Calibration level of the wave files on this cd
        /// </summary>
        public double WaveFileCalibrationLevel {
            get {
                if (!fileRead) LoadParameterFile();
                return wafeFileCalibrationLevel;
            }
        }

        public override string ToString() {
            return name;
        }

    }

}
