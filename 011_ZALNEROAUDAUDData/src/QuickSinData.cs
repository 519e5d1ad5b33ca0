namespace ZALNERO.AUD.AUDData
{
    using System;
    using System.Xml;
    using System.Linq;
    using ZenveNo.XmlTools;
    using System.Collections.Generic;
    using ZenveNo.GeneralSuiteAndModuleInterface;
    using ZenveNo.AudiogramSuiteAndModuleInterface;
    using System.Xml.XPath;

    /// <summary>
    /// Delegate used to signal that a quick test track has been added to the quick test data
    /// </summary>
    /// <param name="quickSinTrack">The quick test track that has been added</param>
    public delegate void QuickSinTrackAddedDeledgate(QuickSinTrack quickSinTrack);

    /// <summary>
    /// The first argument is the recomputed average of the whole data set, not the old value of the
    /// track.
    /// </summary>
    public delegate void SnrChangedDelegate(double snrAll, double newSnr);


    /// <summary>
    /// Speech-in-noise results for one ear. Averages and the "no data" result use int.MinValue as a
    /// marker, even where the type is double.
    /// </summary>
    public class QuickSinData : TestData,
                                ICloneable
    {
        #region Private Variables

        private EarSide side = EarSide.Undefined;

        /// <summary>
        /// The list is returned mutably by Tracks. Tracks added through it, or by LoadQuickSin, are
        /// not subscribed to SnrChanged and do not raise QuickSinTrackAdded. Only Get does both.
        /// </summary>
        private readonly List<QuickSinTrack> tracks = new List<QuickSinTrack>();

        #endregion Private Variables

        #region Events

        public event QuickSinTrackAddedDeledgate QuickSinTrackAdded;

        public event SnrChangedDelegate SnrChanged;

        #endregion Events

        #region C'tor
        /// <summary>
        /// Initialization constructor
        /// </summary>
        public QuickSinData(EarSide side, bool readOnly)
            : base(readOnly)
        {
            this.side = side;
        }
        #endregion C'tor

        #region Public Properties
        /// <summary>
        /// Gets or sets the earside this quick test data results refer to
        /// </summary>
        public EarSide EarSide
        {
            get { return this.side; }
            set { this.side = value; }
        }

        /// <summary>
        /// Gets the tracks of the quick test data set
        /// </summary>
        public IList<QuickSinTrack> Tracks
        {
            get { return this.tracks; }
        }

        /// <summary>
        /// Check if the quick test data set has any data
        /// </summary>
        public bool HasData { 
            get
            {
                // True when at least one non-"RM_" track has an unaided or an aided score.
                return this.SNR != int.MinValue || this.SNRAided != int.MinValue;
            }
        }

        /// <summary>
        /// Gets a flag indicating that the Quick Sin Test Data has at least one (non-aided) track with some data
        /// </summary>
        public bool HasAnyAidedData
        {
            get
            {
                foreach (var track in tracks)
                {
                    // This checks the unaided SNR of every track, including "RM_" tracks.
                    if (track.SNR != int.MinValue)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the SNR
        /// </summary>
        public double SNR
        {
            get
            {
                int nonEmptyTracksCount;
                double snr;

                if (this.tracks.Count<=0)
                {
                    return int.MinValue;
                }

                snr = 0;
                nonEmptyTracksCount = 0;

                // Tracks whose name contains "RM_", and tracks without an unaided score, are left
                // out of the average. For example, tracks scoring 2 and 4 plus an "RM_" track
                // scoring 10 give 3.
                var validTracks = tracks.Where(t => !t.Name.Contains("RM_") && t.SNR!=int.MinValue);

                foreach (var track in validTracks)
                {
                    snr += track.SNR;
                    nonEmptyTracksCount++;
                }

                // Tracks exist but none qualifies, so the result is the same marker as for an
                // empty list.
                if (nonEmptyTracksCount == 0)
                {
                    return int.MinValue;
                }

                return snr / nonEmptyTracksCount;
            }
        }

        public int CountNormalTracks
        {
            get
            {
                return tracks.Where(t => !t.Name.Contains("RM_") && t.HasNonAidedData).Count();
            }
        }

        public int CountAidedTracks
        {
            get
            {
                return tracks.Where(t => !t.Name.Contains("RM_") && t.HasAidedData).Count();
            }
        }


        public double SNRAided
        {
            get
            {
                int nonEmptyTracksCount;
                double snr;

                if (this.tracks.Count <= 0)
                {
                    return int.MinValue;
                }

                snr = 0;
                nonEmptyTracksCount = 0;

                // Same filter as SNR, applied to the aided score.
                var validTracks = tracks.Where(t => !t.Name.Contains("RM_") && t.SNRAIDED!=int.MinValue);

                foreach (var track in validTracks)
                {
                    snr += track.SNRAIDED;
                    nonEmptyTracksCount++;
                }

                if (nonEmptyTracksCount == 0)
                {
                    return int.MinValue;
                }

                return snr / nonEmptyTracksCount;
            }
        }
        #endregion Public Properties

        #region Public Methods

        public QuickSinTrack Get(string trackName )
        {
            // The name match is exact and case-sensitive. An unknown name creates and registers a
            // new, empty track, so Get never returns null.
            var track = tracks.FirstOrDefault(t => t.Name == trackName);
            if (track == null)
            {
                track = new QuickSinTrack(trackName);

                // The subscription is what lets a change in one track raise SnrChanged on the
                // whole data set.
                track.SnrChanged += TrackOnSnrChanged;    

                tracks.Add(track);

                // Tell the world about it
                if (this.QuickSinTrackAdded != null)
                {
                    this.QuickSinTrackAdded(track);
                }
            }
            return track;
        }

        private void TrackOnSnrChanged(double oldSnr, double newSnr)
        {
            if (SnrChanged != null)
            {
                // The old value of the track is dropped, and the average is recomputed on every
                // change.
                SnrChanged(this.SNR, newSnr);
            }
        }

        /// <summary>
        /// Check if the quick test data set has a track with the given name
        /// </summary>
        /// <param name="trackName">name of the track to check for</param>
        /// <returns>true if the track exists inthe quick test data set</returns>
        public bool Has(string trackName)
        {
             return tracks.Any( t => t.Name == trackName);
        }

        /// <summary>
        /// Adds a given sentence to the track with the provided name
        /// </summary>
        /// <param name="trackName">name of the track to add teh queick sentence to</param>
        /// <param name="qsSentence">the quick sentence to add to the track</param>
        public void Add(string trackName, QuickSinSentence qsSentence)
        {
            // Creates the track first if it does not exist, which also raises QuickSinTrackAdded.
            Get(trackName).Add(qsSentence);
        }

        /// <summary>
        /// Erases all traks without any data
        /// </summary>
        public void Validate()
        {
            //remove all empty tracks
            tracks.RemoveAll(n=> n.SNR==int.MinValue && n.SNRAIDED==int.MinValue);
        }

        /// <summary>
        /// Removes all handlers of the track added event
        /// </summary>
        internal void ClearQuickSinTrackAddedHandlers()
        {
            this.QuickSinTrackAdded = null;
        }

        #endregion Public Methods

        #region ICloneable Members

        /// <summary>
        /// Returns shallow copy of object
        /// </summary>
        /// <returns>Shallow copy of object</returns>
        public object Clone()
        {
            // The copy shares the same tracks list and the same event handlers as the original.
            return this.MemberwiseClone() as QuickSinData;
        }
        #endregion

        internal void SaveQuickSin(XmlElement xmlQuickSinDataSeq, XmlElement xmlDataSeq)
        {
            // An empty name gives the invariant culture, so the SNR is written with a '.' decimal
            // separator whatever the machine's locale.
            var usCulture = new System.Globalization.CultureInfo("");

            // A summary entry holding the side and the averaged SNR goes under xmlDataSeq. A
            // second entry for the per-track details goes under xmlQuickSinDataSeq. Both are
            // created before the loop because each track writes into both.
            var xmlQuickSinData = XmlHelper.AddElement(xmlDataSeq, "䨛䨏䨑䨅䨓䨏䨙䨕䨙\u4daf丣丕之些\u4dbc丟丛亙《书之亟");
            XmlHelper.AddElement(xmlQuickSinData, "䫲䫟䫯䫘䫘䫟䫹", this.EarSide.ToString());
            XmlHelper.AddElement(xmlQuickSinData, "\u2ef79业主丣业主", this.SNR.ToString(usCulture));

            var xmlTransducerNodeEx = XmlHelper.AddElement(xmlQuickSinDataSeq, "䨛䨏䨑䨅䨓䨏䨙䨕䨙\u4daf丣丕之些\u4dbc丟丛亙《书之亟");
            XmlHelper.AddElement(xmlTransducerNodeEx, "䫲䫟䫯䫘䫘䫟䫹", this.EarSide.ToString());

            // Tracks whose Total is the int.MinValue marker are not saved.
            foreach (var qt in this.Tracks.Where(qt => !qt.Total.Equals(int.MinValue)))
            {
                qt.SaveXml(xmlTransducerNodeEx, xmlQuickSinData);
            }
        }

        internal void LoadQuickSin(XmlElement xmlDataSeq)
        {
            try
            {
                // The current EarSide is built into the query, so the side must be set before
                // loading. Only entries for that side are read.
                var xpath = "ⱑⰳⰟⰘⰞㄛⰈⰓⰎⰘⰙⰌⰙⰃ"
                            + this.EarSide + "Ⳮⱑⱋⱘⱌ";

                    
                foreach (XmlNode m2_Node in XmlHelper.SelectNodes(xmlDataSeq, xpath))
                {
                    QuickSinTrack quickSinTrack = new QuickSinTrack(
                        XmlHelper.SelectSingleNode(m2_Node as XmlElement,
                                                "ⳞⱏⱓⱛⱛⱏⱧ").InnerText
                        );

                    quickSinTrack.LoadXml(m2_Node as XmlElement);

                    // Tracks are appended without checking for a duplicate name.
                    this.tracks.Add(quickSinTrack);
                }
                }
                catch(XmlException)
                { }
                catch (NullReferenceException)
                { }
                
        }
            
            #region Public Methods
            /// <summary>
            /// Return TestType of association descendant
            /// </summary>
            public override TestType TestType
        {
            get { return TestType.QuickSIN; }
        }

        #endregion Public Methods

#region IEquitable Members
        /// <summary>
        ///     Equality
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != typeof(QuickSinData))
                return false;
            return Equals((QuickSinData)obj);
        }

        /// <summary>
        ///     Equality
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public bool Equals(QuickSinData other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Tracks are compared with object.Equals on the list, which tests whether both refer
            // to the same list instance.
            return Equals(other.side, this.side)

                && Equals(other.tracks, this.tracks);
        }

        /// <summary>
        ///     Gets hashcode
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Multiplying by the prime 397 before XOR keeps the side and the tracks from
            // cancelling each other out in the hash.
            return (this.side.GetHashCode() * 397) ^
                (this.tracks != null ? this.tracks.GetHashCode() : 0);
        }
        #endregion IEquitable Members

        public void ResetEvent()
        {
            QuickSinTrackAdded = null;
            SnrChanged = null;
        }
    }
}
