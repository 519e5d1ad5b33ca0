using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Speech Intensity Point
    /// </summary>
    public class SpeechPoint : IComparable, ICloneable
    {
        #region Private Fields

        /// <summary>
        /// SAV Intensity
        /// </summary>
        protected double intensity;

        /// <summary>
        /// SAV Intensity Ch1
        /// </summary>
        protected double intensityCh1;

        /// <summary>
        /// SAV Intensity Ch2
        /// </summary>
        protected double intensityCh2;

        /// <summary>
        /// SAV Hearing Level
        /// </summary>
        protected double intensityMask;

        /// <summary>
        /// The status
        /// </summary>
        protected ThresholdStatus status;

        /// <summary>
        /// The comment
        /// </summary>
        protected string comment;

        /// <summary>
        /// Speech Words
        /// </summary>
        private List<SpeechWord> _speechWords = new List<SpeechWord>();

        /// <summary>
        /// The list name of a ISF440 list (if present)
        /// </summary>
        private string _isf440ListName = "";

        /// <summary>
        /// The list name for ISF440 or the word list for the old SpeechTest
        /// </summary>
        private string _wordList;

        #endregion Private Fields


        #region Public Fields

        /// <summary>
        /// When set to true this SpeechTest has Data from the old AUD
        /// </summary>
        public Boolean OldData = false;

        #endregion Public Fields


        #region Events

        /// <summary>
        /// Indicates a new Speech Word was created
        /// </summary>
        public event SpeechWordAddedDelegate SpeechWordAdded;

        /// <summary>
        /// Delegate that covers the speech word score changed
        /// </summary>
        public event SpeechWordScoreChangedDelegate SpeechWordScoreChanged;

        #endregion Events

        #region Construction

        /// <summary>
        /// Empty constructor.
        /// </summary>
        public SpeechPoint()
        {
            // int.MinValue marks every intensity as not set; HasMaskedThreshold tests against this
            // same value, so the marker must stay the same.
            intensity = int.MinValue;
            intensityCh1 = int.MinValue;
            intensityCh2 = int.MinValue;
            intensityMask = int.MinValue;
            // -1 is not checked against the enum and stands for no status yet.
            status = (ThresholdStatus)(-1);
            comment = "";
        }

        /// <summary>
        /// Creates an instance of <see cref="SpeechPoint"/>
        /// </summary>
        /// <param name="intensity">Intensity value.</param>
        /// <param name="intensityMask">Intensity value masked.</param>
        /// <param name="score">Score total</param>
        /// <param name="wordCount">Score word count</param>
        /// <param name="status">Threshold status.</param>
        public SpeechPoint(double intensity, double intensityMask, int score, int wordCount, ThresholdStatus status)
        {
            // These defaults matter only for intensityCh1, intensityCh2 and comment, which this
            // constructor does not overwrite.
            this.intensity = int.MinValue;
            intensityCh1 = int.MinValue;
            intensityCh2 = int.MinValue;
            this.intensityMask = int.MinValue;
            this.status = (ThresholdStatus)(-1);
            comment = "";

            this.intensity = intensity;
            this.intensityMask = intensityMask;
            this.status = status;
            // Both are stored as given and not recalculated; Score is not derived from any words
            // here.
            WordCount = wordCount;
            Score = score;
        }

        /// <summary>
        /// Creates an instance of <see cref="SpeechPoint"/> from the specified 
        /// <see cref="XmlElement"/>
        /// </summary>
        /// <param name="root">The xml element.</param>
        public SpeechPoint(XmlElement root)
        {
            intensity = int.MinValue;
            intensityCh1 = int.MinValue;
            intensityCh2 = int.MinValue;
            intensityMask = int.MinValue;
            status = (ThresholdStatus)(-1);
            comment = "";
           
            // The required elements (intensity, intensityMask, status, comment, Score,
            // numbOfScoredWords) are read without a null check, so a missing one throws. Numbers
            // must be whole, because values are parsed as Int32 although they are held as doubles.
            intensity = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "intensity").InnerText);

            // The channel elements are optional; when one is absent, its channel keeps
            // int.MinValue.
            if (XmlHelper.SelectSingleNode(root, "intensityCh1") != null)
            {
                intensityCh1 = Convert.ToInt32(XmlHelper.SelectSingleNode(root, "intensityCh1").InnerText);
            }

            if (XmlHelper.SelectSingleNode(root, "intensityCh2") != null)
            {
                intensityCh2 = Convert.ToInt32(XmlHelper.SelectSingleNode(root, "intensityCh2").InnerText);
            }

            intensityMask = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "intensityMask").InnerText);
            // The stored status text must match a ThresholdStatus member name, or Enum.Parse
            // throws.
            status = (ThresholdStatus) Enum.Parse(typeof(ThresholdStatus), XmlHelper.SelectSingleNode(root, "status").InnerText);
            comment = XmlHelper.SelectSingleNode(root, "comment").InnerText;

            Score = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "Score").InnerText);
            // While SpeechWord elements are loaded below, AddWord replaces this stored count with
            // the number of words loaded. The stored value is kept only when there are no
            // SpeechWord elements. Score is not recalculated on load.
            WordCount = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(root, "numbOfScoredWords").InnerText);
            
            var listNameNode = XmlHelper.SelectSingleNode(root, "listName");
            if (listNameNode != null)
                ISF440ListName = listNameNode.InnerText;

            var wordListNode = XmlHelper.SelectSingleNode(root, "wordList");
            if (wordListNode != null)
                WordList = wordListNode.InnerText;

            // create wordscore objects 
            foreach (XmlElement node in XmlHelper.SelectNodes(root, "SpeechWord"))
            {
                // No handler can be attached yet inside the constructor, so AddWord raises no
                // events here.
                var wordScore = new SpeechWord(node);
                AddWord(wordScore);
                // The point is flagged as OldData if any single word fell back to default
                // phonemes.
                if (!OldData && wordScore.OldData)
                {
                    OldData = true;
                }
            }
        }

        /// <summary>
        /// Fire the speech word score changed event
        /// </summary>
        /// <param name="word">The speech word</param>
        /// <param name="phonemesUsed">Indicates whether phonemes scoring is used</param>
        public void FireSpeechWordScoreChanged(SpeechWord word, bool phonemesUsed)
        {
            // Calling the events
            if (SpeechWordScoreChanged != null)
            {
                // Handlers run before RepeatedCorrectly and Score are updated, so they still see
                // the previous values.
                SpeechWordScoreChanged(this, word);
            }
            WordCount = SpeechWords.Count;

            // Update the repeated correctly field for ISF Speech Testing
            if (phonemesUsed)
            {
                // With phoneme scoring, a word counts as repeated correctly only when every
                // phoneme was scored; for example, 3 of 3 gives true and 2 of 3 gives false.
                if (word.Score == word.CorrectNumberOfPhonemes)
                    word.RepeatedCorrectly = true;
                else
                    word.RepeatedCorrectly = false;
            }

            CalculateWaveScore(phonemesUsed);
        }

        /// <summary>
        /// Add a speech word
        /// </summary>
        /// <param name="word">The speech word</param>
        public void AddWord(SpeechWord word)
        {
            // Calling the events
            if (SpeechWords.Contains(word))
            {
                // Words match on word list and word text only. A duplicate copies just its Score
                // into the stored instance and keeps that instance's phonemes and
                // RepeatedCorrectly, and the event passes the stored instance.
                SpeechWords.First(n => n.Equals(word)).Score = word.Score;
                if (SpeechWordScoreChanged != null)
                {
                    SpeechWordScoreChanged(this, SpeechWords.First(n => n.Equals(word)));
                }
            }
            else
            {
                SpeechWords.Add(word);
                if (SpeechWordAdded != null)
                {
                    SpeechWordAdded(this, word);
                }
            }
            // WordCount always follows the list length, whichever branch ran.
            WordCount = SpeechWords.Count;
        }

        /// <summary>
        /// Calculate the new wave score
        /// </summary>
        /// <param name="phonemesUsed">indicates whether we are using phonemes</param>
        public void CalculateWaveScore(bool phonemesUsed)
        {
            // Both formulas use integer division, so the percentage is truncated rather than
            // rounded.
            Score = 0;

            if (! phonemesUsed)
            {
                for (int i = 0; i < SpeechWords.Count; i++ )
                {
                    if (SpeechWords[i].RepeatedCorrectly)
                    {
                        Score += 1;
                    }
                }

                // With no words, this divides by zero and throws DivideByZeroException. For
                // example, 7 of 9 words correct gives 700 / 9 = 77.
                Score = (Score * 100) / (SpeechWords.Count); 
            }
            else
            {
                // This throws when the phoneme total is zero. For example, 20 scored phonemes out
                // of 27 gives 2000 / 27 = 74.
                Score = SpeechWords.Sum(n => n.Score) * 100 / SpeechWords.Sum(n => n.CorrectNumberOfPhonemes);
            }
        }

        /// <summary>
        /// Saves data to the xml element.
        /// </summary>
        /// <param name="parent">Element parent node.</param>
        public void SaveToXml(XmlElement parent)
        {
            // Add per word in the wordscore section
            XmlElement thresholdNode = XmlHelper.AddElement(parent, "SpeechScore");
            XmlHelper.AddElement(thresholdNode, "Score", Score.ToString());
            XmlHelper.AddElement(thresholdNode, "numbOfScoredWords", WordCount.ToString());
            XmlHelper.AddElement(thresholdNode, "intensity", intensity.ToString());
            XmlHelper.AddElement(thresholdNode, "intensityCh1", intensityCh1.ToString());
            XmlHelper.AddElement(thresholdNode, "intensityCh2", intensityCh2.ToString());
            XmlHelper.AddElement(thresholdNode, "intensityMask", intensityMask.ToString());
            XmlHelper.AddElement(thresholdNode, "status", status.ToString());
            XmlHelper.AddElement(thresholdNode, "comment", comment);
            XmlHelper.AddElement(thresholdNode, "listName", _isf440ListName);
            // This writes the stored field, not the WordList property, so a list name taken from
            // the words is not saved here.
            XmlHelper.AddElement(thresholdNode, "wordList", _wordList);

            foreach (SpeechWord wordScore in SpeechWords)
            {
                wordScore.SaveToXml(thresholdNode);
            }
        }

        #endregion


        # region Properties

        /// <summary>
        /// Gets or sets the ISF 440 List Name.
        /// </summary>
        /// <value>ISF 440 List Name.</value>
        public String ISF440ListName
        {
            get { return _isf440ListName; }
            set { _isf440ListName = value; }
        }

        /// <summary>
        /// Gets or sets the Speech Word Name.
        /// </summary>
        /// <value>Speech Word Name.</value>
        public String WordList
        {
            // Once any word is present, the first word's list overrides the value that was set.
            get { return _speechWords.Any() ? _speechWords.First().Wordlist : _wordList; }
            set { _wordList = value; }
        }

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Gets or sets Intensity.
        /// </summary>
        /// <value>Intensity.</value>
        public double Intensity
        {
            get { return intensity; }
            set { intensity = value; }
        }

        /// <summary>
        /// Gets or sets Intensity Ch1.
        /// </summary>
        /// <value>Intensity Ch1.</value>
        public double IntensityCh1
        {
            get { return intensityCh1; }
            set { intensityCh1 = value; }
        }

        /// <summary>
        /// Gets or sets Intensity Ch2.
        /// </summary>
        /// <value>Intensity Ch2.</value>
        public double IntensityCh2
        {
            get { return intensityCh2; }
            set { intensityCh2 = value; }
        }

        /// <summary>
        /// Gets or sets Hearing Level.
        /// </summary>
        /// <value>Hearing Level.</value>
        public double IntensityMasked
        {
            get { return intensityMask; }
            set { intensityMask = value; }
        }

        /// <summary>
        /// Score
        /// </summary>
        public Int32 Score {get; set; }

        /// <summary>
        /// Gets or sets score word count
        /// </summary>
        /// <value>
        /// The score word count.
        /// </value>
        public Int32 WordCount { get; set; }

        /// <summary>
        /// Gets or sets Status.
        /// </summary>
        /// <value>Status.</value>
        public ThresholdStatus Status 
        { 
            get { return status; }
            set { status = value; } 
        }

        /// <summary>
        /// Gets if masked threshold.
        /// </summary>
        /// <value>if the thresholds are masked.</value>
        public Boolean HasMaskedThreshold 
        {
            // A masked threshold needs both the intensity and the masking level to be set.
            get { return (Intensity != int.MinValue && intensityMask != int.MinValue); }
        }

        /// <summary>
        /// Gets the speech words.
        /// </summary>
        public IList<SpeechWord> SpeechWords
        {
            get { return _speechWords; }
        }

        #endregion Properties

        /// <summary>
        /// Compares the intensity of this <see cref="SpeechPoint"/> 
        /// with the intensity of the parameter of the same type.
        /// </summary>
        /// <param name="obj">Object to be compared.</param>
        /// <returns>1 if greater, -1 if smaller, 0 if equal.</returns>
        int IComparable.CompareTo(object obj)
        {
            // Points are ordered by intensity alone. Any argument that is not a SpeechPoint makes
            // the cast throw.
            if (intensity > ((SpeechPoint)obj).Intensity) 
            {
                return 1;
            }
            if (intensity < ((SpeechPoint)obj).Intensity)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Implement Shallow Copy.
        /// </summary>
        /// <returns>The new cloned object.</returns>
        public Object Clone()
        {
            var clonedPoint = MemberwiseClone() as SpeechPoint;
            clonedPoint._speechWords = new List<SpeechWord>();
            
            // Invoke the events for every speechword()
            // Add per word in the wordscore section
            foreach (SpeechWord wordScore in SpeechWords)
            {
                clonedPoint.AddWord((SpeechWord)wordScore.Clone());
            }
            return clonedPoint;
        }
    }
}
