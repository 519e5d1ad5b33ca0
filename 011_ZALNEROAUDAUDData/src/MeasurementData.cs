/*
 * Holds the speech material for a speech test: a SpeechList is a named, typed list of
 * SpeechFragment items, each pairing a word with its sound file path and a flag for which channel
 * is primary. Both classes print as their word or name.
 */
using System;
using System.Collections.Generic;

namespace ZALNERO.AUD.AUDData
{
    public partial class SpeechFragment
    {
        public string Word;
        public string FileName;
        public bool primaryChannelLeft;
        public SpeechFragment(string word, string fileName, bool primaryChannelLeft)
        {
            Word = word;
            // The prefix test ignores case. Other paths only lose leading dots and backslashes, so
            // .\words\a.wav becomes words\a.wav. A null fileName throws here.
            if (fileName.StartsWith(PathWAV, StringComparison.CurrentCultureIgnoreCase))  //Strip off program directory
                 FileName = fileName.Substring(PathWAV.Length);
            else FileName = fileName.TrimStart('.', '\\');                               //Just remove dots and backslashes at begin

            this.primaryChannelLeft = primaryChannelLeft;
        }

        public override string ToString()
        {
            return Word;
        }
    }

    public class SpeechList
    {
        public string Name;
        public ZALNERO.AUD.AUDCommon.Enums.WaveSpeechType Type;
        public ZALNERO.AUD.AUDCommon.Enums.WaveSpeechSyllabicTypes Syllabic;
        public List<SpeechFragment> SpeechFragments;

        public SpeechList(string name, ZALNERO.AUD.AUDCommon.Enums.WaveSpeechType type,ZALNERO.AUD.AUDCommon.Enums.WaveSpeechSyllabicTypes syllabic)
        {
            Name = name;
            Type = type;
            Syllabic = syllabic;
            SpeechFragments = new List<SpeechFragment>();
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
