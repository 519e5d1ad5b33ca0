using System;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDData
{

    /// <summary>
    /// Speechword containing a word.
    /// </summary>
    public class SpeechWord : ICloneable
    {
        #region Private Fields

        /// <summary>
        /// The wordlist 
        /// </summary>
        private string wordlist;

        /// <summary>
        /// The word we are talking about
        /// </summary>
        private string word;

        /// <summary>
        /// The score
        /// </summary>
        private int score;

        /// <summary>
        /// Indicates the fragmentIndex this speech word belong to
        /// </summary>
        private int fragmentIndex;

        /// <summary>
        /// Number of phonemes used when the data holds none
        /// </summary>
        private int defaultPhonemes = 3;

        /// <summary>
        /// The correct number of phonemes
        /// </summary>
        private int phonemes;

        /// <summary>
        /// Repeated correctly
        /// </summary>
        private bool repeatedCorrectly;

        #endregion Private Fields

        /// <summary>
        /// This is set only by the XML constructor, and SpeechPoint copies it onto the whole point.
        /// </summary>
        public bool OldData = false;
        #region Construction

        /// <summary>
        /// Creates an instance of <see cref="SpeechWord"/>
        /// </summary>
        /// <param name="wordlist">The word list.</param>
        /// <param name="word">The word.</param>
        /// <param name="score">The score.</param>
        /// <param name="repeatedResult">Result indicating if it was repeated</param>
        /// <param name="phonemes">The correct number of phonemes</param>
        /// <param name="fragmentIndex">The speech fragment index</param>
        public SpeechWord(string wordlist, string word, int score, bool repeatedResult, int phonemes, int fragmentIndex)
        {
            this.wordlist = wordlist;
            this.word = word;
            this.score = score;
            this.phonemes = phonemes;
            this.repeatedCorrectly = repeatedResult;
            this.FragmentIndex = fragmentIndex;
        }

        /// <summary>
        /// Creates an instance of <see cref="SpeechWord"/> from the specified 
        /// <see cref="XmlElement"/>
        /// </summary>
        /// <param name="root">The xml element.</param>
        public SpeechWord(XmlElement root)
        {
            // The wordlist, word and Score elements are required; a missing one throws. A
            // malformed number throws FormatException, which is not caught below.
            wordlist = XmlHelper.SelectSingleNode(root, "wordlist").InnerText;
            word = XmlHelper.SelectSingleNode(root, "word").InnerText;
            score = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "Score").InnerText);
            try
            {
                // A missing element gives a null node here, so the NullReferenceException is
                // caught to fall back to the default.
                phonemes = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "phonemes").InnerText);
            }
            catch (NullReferenceException)
            {
                phonemes = this.defaultPhonemes;
                this.OldData = true;
            }
            // This must come after phonemes is set, because the fallback below compares the score
            // with it.
            try
            {
                repeatedCorrectly = Boolean.Parse(XmlHelper.SelectSingleNode(root, "repeatedCorrectly").InnerText);
            }
            catch (NullReferenceException)
            {
                // This follows the same rule as FireSpeechWordScoreChanged; for example, score 3
                // with defaulted phonemes 3 gives true.
                if (score == phonemes)
                    repeatedCorrectly = true;
                else
                    repeatedCorrectly = false;
            }
        }



        #endregion construction


        #region Properties

        /// <summary>
        /// The selected wordlist
        /// </summary>
        public string Wordlist
        {
            get { return wordlist; }
            set { wordlist = value; }
        }

        /// <summary>
        /// The current word we are talking about
        /// </summary>
        public string Word
        {
            get { return word; }
            set { word = value; }
        }

        /// <summary>
        /// The score of this word calculated up to now.
        /// </summary>
        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        /// <summary>
        /// Gets or sets the index of the speech fragment
        /// </summary>
        public int FragmentIndex
        {
            get { return fragmentIndex; }
            set { fragmentIndex = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [repeated correctly].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [repeated correctly]; otherwise, <c>false</c>.
        /// </value>
        public bool RepeatedCorrectly { get { return repeatedCorrectly; } set { repeatedCorrectly = value; } }

        /// <summary>
        /// The number of phonemes that can be scored for this word
        /// </summary>
        public int CorrectNumberOfPhonemes { get { return phonemes; } set { phonemes = value; } }

        #endregion Properties

        #region Public class methods
        /// <summary>
        /// Checks whether the object equals the current instance
        /// </summary>
        /// <param name="obj">The other object</param>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            SpeechWord speechWordObj = obj as SpeechWord;
            if (speechWordObj != null)
                return Equals(speechWordObj);
            return false;
        }

        /// <summary>
        /// Implements a type-specific equal method
        /// </summary>
        /// <param name="speechWord">The other instance of this class</param>
        /// <returns>indicates whether the other instance is equal to the current one</returns>
        public bool Equals(SpeechWord speechWord)
        {
            if (speechWord == null)
                return false;

            // Identity is the word list plus the word text only; score, phonemes and fragment
            // index are ignored. AddWord depends on this to spot duplicates.
            return this.wordlist == speechWord.Wordlist && this.word == speechWord.Word;
        }

        /// <summary>
        /// overriden to satisfy the code-analysis tool
        /// </summary>
        /// <returns>new hashcode</returns>
        public override int GetHashCode()
        {
            // Equal words give equal concatenations, so the hash stays consistent with Equals.
            return (this.wordlist + this.word).GetHashCode();
        }

        /// <summary>
        /// Clones the Object
        /// </summary>
        /// <returns>cloned object of this clame</returns>
        public object Clone()
        {
            // All fields are value types or strings, so the copy does not share mutable state with
            // the original.
            return MemberwiseClone() as SpeechWord;
        }

        /// <summary>
        /// Puts the data into xml-element nodes below the given root node.
        /// </summary>
        /// <param name="root">Root node to start the xml tree</param>
        public void SaveToXml(XmlElement root)
        {
            XmlElement wordscoreRoot = XmlHelper.AddElement(root, "SpeechWord");
            XmlHelper.AddElement(wordscoreRoot, "wordlist", wordlist);
            XmlHelper.AddElement(wordscoreRoot, "word", word);
            XmlHelper.AddElement(wordscoreRoot, "Score", score.ToString());
            // FragmentIndex is not written, so a word read back from XML has 0 there.
            XmlHelper.AddElement(wordscoreRoot, "phonemes", CorrectNumberOfPhonemes.ToString());
            // bool.ToString writes True or False, and Boolean.Parse in the reader accepts both.
            XmlHelper.AddElement(wordscoreRoot, "repeatedCorrectly", repeatedCorrectly.ToString());
        }
        #endregion Public class methods
    }
}
