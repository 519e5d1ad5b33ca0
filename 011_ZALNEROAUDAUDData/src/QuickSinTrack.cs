using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// <para>Class Version 1.0.0.0</para>
    /// <para>Provides access to a single QuickSIN sentence</para>
    /// </summary>
    public class QuickSinSentence
    {
        /// <summary>
        /// Sentence scored
        /// </summary>
        protected string sentence;

        /// <summary>
        /// Non aided score for this sentence
        /// </summary>
        protected int score;


        /// <summary>
        /// Aided score for this sentence
        /// </summary>
        protected int scoreAided;


        #region class_accessors
        /// <summary>
        /// Property <c>Score</c> get/set accessors, Int32
        /// </summary>
        public int Score { get { return score; } set { score = value; } }
        /// <summary>
        /// Property <c>ScoreAided</c> get/set accessors, Int32
        /// </summary>
        public int ScoreAided { get { return scoreAided; } set { scoreAided = value; } }

        /// <summary>
        /// Property <c>Sentence</c> to get the sentence name without the file extension, String
        /// </summary>
        public string Sentence
        {
            get
            {
                // Returns the stored wav file name without its folder or extension.
                return Path.GetFileNameWithoutExtension(SentenceAsWavefile);
            }
        }


        /// <summary>
        /// Property <c>SentenceAsWavefile</c> for direct access to the wav file name that is stored
        /// </summary>
        public string SentenceAsWavefile
        {
            get
            {
                return this.sentence;
            }
        }
        #endregion

        #region class_constructors_destructor
        /// <summary>
        /// Constructor <c>QuickSinSentence</c> provides instance with sentence name and score
        /// </summary>
        public QuickSinSentence(string sentence, int repeated, bool aided)
        {
            // -1 marks a score as not yet given, so only the condition named by aided receives the
            // repeated value.
            this.sentence = "";
            this.score = -1;
            this.scoreAided = -1;
            this.sentence = sentence;
            if (aided)
            {
                this.scoreAided = repeated;
            }
            else
            {
                this.score = repeated;
            }
        }

        /// <summary>
        /// Constructor <c>QuickSinSentence</c> provides instance with xml element
        /// </summary>
        public QuickSinSentence(XmlElement elem)
        {
            // These defaults stay in place for any value LoadXml does not read.
            this.sentence = "";
            this.score = -1;
            this.scoreAided = -1;

            this.LoadXml(elem);
        }
        #endregion //class_constructors_destructor

        #region class_methods
        /// <summary>
        /// Converts sentence instance to string value, for display purposes
        /// </summary>
        public override string ToString()
        {
            return this.Sentence;
        }
        #endregion //class_methods



        #region xml_methods
        /// <summary>
        /// Method for saving a QuickSinSentence
        /// </summary>
        /// <param name="rsSettingsElem">base xml element for the settings</param>
        /// <param name="rsResultsElem">base xml element for the results</param>
        internal void SaveXml(XmlElement rsSettingsElem, XmlElement rsResultsElem)
        {
            // use the English culture so numbers are written the same way whatever the culture of the machine.
            CultureInfo en = new CultureInfo(XmlElementNames.EnglishCulture);
            XmlElement sentenceElem = rsSettingsElem.AddElement(XmlElementNames.QuicksinSentence);
            // The name is saved without its file extension, so after loading, SentenceAsWavefile
            // holds no extension either; Add therefore matches on the name without extension.
            sentenceElem.AddElement(XmlElementNames.QuicksinSentence, this.Sentence);
            sentenceElem.AddElement(XmlElementNames.QuickSinScore, this.Score.ToString(en));
            sentenceElem.AddElement(XmlElementNames.QuickSinScoreAided, this.ScoreAided.ToString(en));
        }


        /// <summary>
        /// Method for loading a QuickSinSentence
        /// </summary>
        /// <param name="sentenceNode">base xml element</param>
        internal void LoadXml(XmlElement sentenceNode)
        {
            this.sentence = XmlHelper.SelectSingleNode(sentenceNode, XmlElementNames.QuicksinSentence).InnerText;
            // The non-aided score element is required. A missing element leaves a null node whose
            // InnerText throws, and non-numeric text throws FormatException; both end the loading
            // loop in QuickSinTrack.LoadXml.
            this.score = Convert.ToInt16(XmlHelper.SelectSingleNode(sentenceNode, XmlElementNames.QuickSinScore).InnerText);
            // The aided score element is optional, and without it scoreAided stays at -1.
            if (XmlHelper.SelectSingleNode(sentenceNode, XmlElementNames.QuickSinScoreAided) != null)
            {
                this.scoreAided = Convert.ToInt16(XmlHelper.SelectSingleNode(sentenceNode, XmlElementNames.QuickSinScoreAided).InnerText);
            }
        }
        #endregion



        #region operators_and_helpers
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // An exact type check, so an instance of a derived type is never equal to a
            // QuickSinSentence.
            if (obj.GetType() != typeof(QuickSinSentence))
            {
                return false;
            }
            return Equals((QuickSinSentence)obj);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type")]
        public bool Equals(QuickSinSentence other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // Only the name and the non-aided score count here, so two sentences that differ only
            // in their aided score are equal.
            return Equals(other.sentence, this.sentence) && other.score == this.score;
        }
        public override int GetHashCode()
        {
            {
                // Score is settable, so the hash changes when the score changes. The constant 397
                // spreads the name hash before score is combined in.
                return ((this.sentence != null ? this.sentence.GetHashCode() : 0) * 397) ^ this.score;
            }
        }
        #endregion
    }

    /// <summary>
    /// <para>Class Version 1.0.0.0</para>
    /// <para>Provides access to a collection of QuickSIN sentences with simple functions</para>
    /// </summary>
    public class QuickSinTrack
    {
        /// <summary>
        /// Value used to mark an SNR that has not been calculated
        /// </summary>
        private const double SnrSentinel = -2147483648.0;

        /// <summary>
        /// Number of sentences in a complete list
        /// </summary>
        private const int SentencesPerList = 6;

        /// <summary>
        /// Value the total is subtracted from to give the SNR
        /// </summary>
        private const double SnrAssumedMaximum = 25.5;


        /// <summary>
        /// Name of list
        /// </summary>
        private string name;


        /// <summary>
        /// Collection of Sentences within this list
        /// </summary>
        private readonly List<QuickSinSentence> sentences;


        /// <summary>
        /// The SNR calculated for the current results
        /// </summary>
        private double snr;


        /// <summary>
        /// The SNR calculated for the current results, in the aided case
        /// </summary>
        private double snrAided;


        /// <summary>
        /// Total number of sentences in the non aided condition
        /// </summary>
        private int totalSentences;


        /// <summary>
        /// Total number of sentences in the aided condition
        /// </summary>
        private int totalSentencesAided;


        #region class_accessers
        public string Name { get { return this.name; } set { this.name = value; } }
        /// <summary>
        /// Get the sentences contained in this list
        /// </summary>
        public IEnumerable<QuickSinSentence> Sentences { get { return sentences; } }


        /// <summary>
        /// Property <c>HasData</c> indicates if there is any valid data (non sentinel) in the object
        /// </summary>
        public bool HasData
        {
            get
            {
                // True as soon as either condition has a complete set of six scores, because the
                // SNR stays at the sentinel until then.
                return this.snr != SnrSentinel || this.snrAided != SnrSentinel;
            }
        }


        /// <summary>
        /// property <c>HasAidedData</c> indicates that there is aided data contained in this object
        /// </summary>
        public bool HasAidedData
        {
            get
            {
                return this.snrAided != SnrSentinel;
            }
        }


        /// <summary>
        /// Property <c>HasNonAidedData</c> indicates that there is non aided (unamplified) data contained is in this object
        /// </summary>
        public bool HasNonAidedData
        {
            get
            {
                return this.snr != SnrSentinel;
            }
        }


        /// <summary>
        /// Property <c>SNR</c> get accessor only, the SNR from this serset of results
        /// </summary>
        public double SNR
        {
            get
            {
                return this.snr;
            }
        }


        /// <summary>
        /// Property <c>SNRAIDED</c> get accessor only, the SNR from this serset of aided results
        /// </summary>
        public double SNRAIDED
        {
            get
            {
                return this.snrAided;
            }
        }


        /// <summary>
        /// Property <c>Total</c> provides the total for calculating the SNR
        /// </summary>
        public int Total
        {
            get
            {
                return this.totalSentences;
            }
        }


        /// <summary>
        /// Property <c>TotalAided</c> provides the total for the calculation of the aided SNR
        /// </summary>
        public int TotalAided
        {
            get
            {
                return this.totalSentencesAided;
            }
        }
        #endregion

        #region class_events
        public event SnrChangedDelegate SnrChanged;
        public event TotalChangedDelegate TotalChanged;
        public event SentenceAddedDelegate SentenceAdded;
        public event SentenceUpdatedDelgate SentenceUpdated;
        #endregion

        #region class_constructors_destructor
        public QuickSinTrack(string trackName)
        {
            this.sentences = new List<QuickSinSentence>();
            // Both SNRs start at the sentinel, so HasData is false until a full list is scored.
            this.snr = SnrSentinel;
            this.snrAided = SnrSentinel;
            this.name = trackName;
        }
        #endregion

        #region class_methods
        /// <summary>
        /// Method to add a sentence instance to the collection contained in the list
        /// </summary>
        /// <param name="qsSentence">sentence instance to be added</param>
        public void Add(QuickSinSentence qsSentence)
        {
            // Sentences are matched by their name without extension, so adding a second sentence
            // with the same name merges into the first instead of making a duplicate.
            QuickSinSentence current = this.sentences.Find(n => n.Sentence == qsSentence.Sentence);
            if (current == null)
            {
                this.sentences.Add(qsSentence);
                if (SentenceAdded != null)
                {
                    this.SentenceAdded(qsSentence);
                }
            }
            else
            {
                // A score of -1 on the incoming sentence leaves the existing score untouched, so a
                // separate aided pass can be added without erasing the non-aided score.
                if (qsSentence.Score > -1)
                {
                    current.Score = qsSentence.Score;
                }
                if (qsSentence.ScoreAided > -1)
                {
                    current.ScoreAided = qsSentence.ScoreAided;
                }
                if (SentenceUpdated != null)
                {
                    this.SentenceUpdated(current);
                }
            }
            // Runs for both new and merged sentences, so totals, SNRs and their events always
            // follow an Add.
            this.RecalculateResults();
        }


        /// <summary>
        /// Method called to recalculate aggregate data based on the sentences held in this collection
        /// </summary>
        private void RecalculateResults()
        {
            // A score of -1 means not yet scored and is left out of the sum, so the total of an
            // incomplete list is a partial sum.
            this.totalSentences = this.sentences.Where(q => q.Score > -1).Sum(n => n.Score);
            this.totalSentencesAided = this.sentences.Where(q => q.ScoreAided > -1).Sum(n => n.ScoreAided);
            // TotalChanged fires before the SNR fields are updated, so a handler reading SNR or
            // SNRAIDED here sees the previous values.
            if (this.TotalChanged != null)
            {
                TotalChanged(this.totalSentences, this.totalSentencesAided);
            }

            // The SNR exists only when exactly six sentences are scored, so a seventh scored
            // sentence brings back the sentinel. Example: six scores summing to 20 give 25.5 - 20
            // = 5.5.
            this.snr = this.sentences.Count(q => q.Score > -1) == SentencesPerList ? SnrAssumedMaximum - this.totalSentences : SnrSentinel;
            this.snrAided = this.sentences.Count(q => q.ScoreAided > -1) == SentencesPerList ? SnrAssumedMaximum - this.totalSentencesAided : SnrSentinel;
            if (this.SnrChanged != null)
            {
                this.SnrChanged(snr, snrAided);
            }
        }
        #endregion //class_methods


        #region xml_methods
        /// <summary>
        /// Method for saving a TestQuickSinTrack
        /// </summary>
        /// <param name="qsSettingsNode">base xml node</param>
        /// <param name="qsResultsElement">base xml element for the results</param>
        internal void SaveXml(XmlElement qsSettingsNode, XmlElement qsResultsElement)
        {
            // use the English culture so numbers are written the same way whatever the culture of the machine.
            CultureInfo invC = new CultureInfo(XmlElementNames.EnglishCulture);

            XmlElement trackElem = qsSettingsNode.AddElement(XmlElementNames.QuickSinTrack);
            // The name must not be null, because ToString is called on it.
            trackElem.AddElement(XmlElementNames.QuickSinTrackName, this.Name.ToString(invC));

            foreach (QuickSinSentence s in this.Sentences)
            {
                s.SaveXml(trackElem, qsResultsElement);
            }
            XmlElement trackResultsElem = qsResultsElement.AddElement(XmlElementNames.QuickSinTrack);
            trackResultsElem.AddElement(XmlElementNames.QuickSinTrackName, this.Name);
            trackResultsElem.AddElement(XmlElementNames.QuickSinTotalScore, this.Total.ToString("", invC));
            // Written even for an incomplete list, in which case it holds the sentinel value. Only
            // the non-aided total and SNR are written to the results.
            trackResultsElem.AddElement(XmlElementNames.QuickSinSNR, this.SNR.ToString(invC));
        }


        /// <summary>
        /// Method for loading a TestQuickSinTrack
        /// </summary>
        /// <param name="qsTrackNode">base xml element</param>
        internal void LoadXml(XmlElement qsTrackNode)
        {
            // use the English culture so numbers are read the same way whatever the culture of the machine.
            CultureInfo invC = new CultureInfo(XmlElementNames.EnglishCulture);
            // Reading stops at the first sentence that fails, and the sentences read before it are
            // kept. RecalculateResults still runs afterwards.
            try
            {
                // Sentences go straight into the list instead of through Add, so no SentenceAdded
                // or SentenceUpdated events fire and sentences with the same name are not merged.
                foreach (var node in XmlHelper.SelectNodes(qsTrackNode, XmlElementNames.QuicksinSentence))
                {
                    var sentence = new QuickSinSentence((XmlElement)node);
                    // A sentence is kept if it has a name and a non-aided score, or if it has an
                    // aided score whatever its name.
                    if ((sentence.Sentence != "" && sentence.Score > -1) || (sentence.ScoreAided > -1))
                    {
                        this.sentences.Add(sentence);
                    }
                }
            }
            catch (XmlException) //catch no entries
            {
            }
            catch (NullReferenceException) //catch no entries
            {
            }
            catch (FormatException) //int conversion problem
            {
                //Do nothing here, keep the entries read from the xml file so far.
            }
            this.RecalculateResults();
        }
        #endregion //xml_methods



        #region operators_and_helpers
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (obj.GetType() != typeof(QuickSinTrack))
            {
                return false;
            }
            return Equals((QuickSinTrack)obj);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "type")]
        public bool Equals(QuickSinTrack other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // List equality is by reference here, so the sentence contents are not compared
            // element by element.
            return Equals(other.name, this.name) && Equals(other.sentences, this.sentences);
        }
        public override int GetHashCode()
        {
            {
                return ((this.name != null ? this.name.GetHashCode() : 0) * 397) ^ (this.sentences != null ? this.sentences.GetHashCode() : 0);
            }
        }
        #endregion
    }
}
