using System.Collections.Generic;
using System.Xml;
using ZALNERO.AUD.AUDCommon.Enums;
using ZALNERO.AUD.AUDCommon.PropertiesSystem;

namespace ZALNERO.AUD.AUDCommon.SpeechWaveData
{
    /// <summary>
    /// Speech track data
    /// </summary>
    public class SpeechTrack
    {
        private readonly string name;
        private readonly WaveSpeechType waveSpeechType;
        private readonly WaveSpeechSyllabicTypes waveSpeechSyllabicTypes;
        private readonly List<SpeechFragment> speechFragments;

        /// <summary>
        /// Ctor
        /// </summary>
        /// <param name="data"></param>
        public SpeechTrack(XmlNode data)
        {
            speechFragments = new List<SpeechFragment>();
            XmlAttribute name = data.Attributes[Components.SPEECH_TRACK_NAME_ATTRIBUTE.Value];
            string wSST = data.Attributes[Components.SPEECH_TRACK_SYLLABIC_TYPE_ATTRIBUTE.Value].Value;
            // A syllabic type given as value 4 is treated as value 3. This must happen before the
            // enum parse below.
            wSST = wSST == Components.SPEECH_TRACK_SYLLABIC_TYPE_VALUE_4.Value ? Components.SPEECH_TRACK_SYLLABIC_TYPE_VALUE_3.Value : wSST; 

            // Enum.Parse is case-sensitive and throws if the attribute text is not a member name.
            // A missing attribute throws before any parsing.
            waveSpeechType = (WaveSpeechType)System.Enum.Parse(typeof(WaveSpeechType),data.Attributes[Components.SPEECH_TRACK_TYPE_ATTRIBUTE.Value].Value);
            waveSpeechSyllabicTypes = (WaveSpeechSyllabicTypes) System.Enum.Parse(typeof (WaveSpeechSyllabicTypes), wSST);
            this.name = name.Value;

            // Fragments get indices from 0 in document order. Every child element becomes a fragment;
            // comment and text nodes are skipped.
            int i = 0;
            foreach (XmlNode node in data.ChildNodes)
            {                
                if (node.NodeType != XmlNodeType.Element) continue;
                speechFragments.Add(new SpeechFragment(node, i++));
            }           
        }

        /// <summary>
        /// Track name
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Track type
        /// </summary>
        public WaveSpeechType WaveSpeechType
        {
            get { return waveSpeechType; }
        }

        /// <summary>
        /// Track syllabic type
        /// </summary>
        public WaveSpeechSyllabicTypes WaveSpeechSyllabicTypes
        {
            get
            {
                return waveSpeechSyllabicTypes;
            }
        }
       
        /// <summary>
        /// Speech fragments
        /// </summary>
        public List<SpeechFragment> SpeechFragments
        {
            // Returns the live list, so callers share its order and any changes to it.
            get { return speechFragments; }
        }

        /// <summary>
        /// Functio to randomize the sequence of fragments in the track
        /// </summary>
        public void Randomise()
        {
            // Reorders the list in place. Callers holding SpeechFragments see the new order.
            ToolClass.Shuffle(speechFragments);
        }

        /// <summary>
        /// Returns the track name
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return name;
        }

    }
}
