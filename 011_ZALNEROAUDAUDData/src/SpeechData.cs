/*
 * Holds one speech-test result: its setup (ear sides, conduction, measurement type and sub-type,
 * signals, transducer, material), a curve of SpeechPoint entries, PTA values and a derived SRT.
 * LoadData fills the object from XML child elements and SaveData writes it back under an
 * "AudSpeechTest" element. AddThreshold, DeleteThreshold and Clear change the curve and raise
 * SpeechDataChanged; AddThreshold, DeleteThreshold and LoadData also recompute the SRT through
 * calculateSRT. That method raises SrtChanged only when the SRT value actually changes. Clone
 * deep-copies the curve points but shares event subscribers with the original, so ResetEvents or
 * ClearSpeechDataChangedHandler detach them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Collections;

using ZenveNo;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.XmlTools;

using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Data structure for the speech results.<br/>
    /// CompareTo compares the type only, not the actual data
    /// </summary>
    public class SpeechData : TestData, IComparable, ICloneable
    {
        /// <summary>
        /// The ear side.
        /// </summary>
        protected EarSide earSide = EarSide.Undefined;

        /// <summary>
        /// Per-channel ear sides and the second channel's ear side; optional in XML, so they keep
        /// these defaults when a file lacks them.
        /// </summary>
        protected EarSide earSideInCh1 = EarSide.Undefined;
        protected EarSide earSideInCh2 = EarSide.Undefined;
        protected Ch2EarSide ch2EarSide = Ch2EarSide.None;

        /// <summary>
        /// THCondition
        /// </summary>
        protected THCondidtion thCondidtion = THCondidtion.Unknown;

        /// <summary>
        /// Conduction type 
        /// <example> air </example>
        /// </summary>
        protected ConductionTypes conduction = ConductionTypes.Air;

        /// <summary>
        /// Second-channel conduction, settable after construction, unlike conduction, which only
        /// the constructor and LoadData change.
        /// </summary>
        protected ConductionTypes conductionCh2 = ConductionTypes.Air;

        /// <summary>
        /// Measurement type
        /// <example> MCL </example>
        /// </summary>
        protected SpeechMeasurementTypes measurementtype = SpeechMeasurementTypes.None;

        /// <summary>
        /// Measurement sub-type
        /// <example> dB </example>
        /// </summary>
        protected SubMeasurementTypes measurementsubtype = SubMeasurementTypes.None;

        /// <summary>
        /// Input signal type
        /// <example> Warble </example>
        /// </summary>
        protected InputTypes signalType = InputTypes.None;

        /// <summary>
        /// Input signal type
        /// <example> warble </example>
        /// </summary>
        protected InputTypes signalTypeMasking = InputTypes.None;

        /// <summary>
        /// Transducer type 
        /// <example> HDA200 </example>
        /// </summary>
        protected string transducerType = TransducerTypes.None.ToString();

        /// <summary>
        /// Test method 
        /// <example> LDS </example>
        /// </summary>
        protected SpeechMaterial material1 = SpeechMaterial.Undefined;
        
        /// <summary>
        /// Test method 
        /// <example> LDS </example>
        /// </summary>
        protected Syllabic material2 = Syllabic.Undefined;
        

        /// <summary>
        /// Backing store for WrxComment, saved and loaded as the "AdditionalComment" element.
        /// </summary>
        private string _additionalComment = "";

        /// <summary>
        /// Contains the threshold data
        /// </summary>
        List<SpeechPoint> _curve = new List<SpeechPoint>();

        /// <summary>
        /// PTA values start at double.MinValue and stay there unless set through PTA_AC/PTA_BC or
        /// read from XML; SaveData writes that value out as is.
        /// </summary>
        private double sp_pta_ac = double.MinValue;
        private double sp_pta_bc = double.MinValue;
        /// <summary>
        /// Written only by calculateSRT; starts at 0, so the first calculation that yields
        /// double.MinValue counts as a change and raises SrtChanged.
        /// </summary>
        private double _SRT;

        /// <summary>
        /// Dual-channel flags, read only when their XML elements exist, so older data keeps false.
        /// </summary>
        private bool dualChannelCh1 = false;
        private bool dualChannelCh2 = false;

        /// <summary>
        /// Raised with the affected point and whether it was added, removed or changed; the EarSide
        /// setter and FireSpeechDataChanged pass the first curve point instead.
        /// </summary>
        public delegate void SpeechDataChangedDelegate(SpeechData speechData, SpeechDataChangeType changeType, SpeechPoint th);
        public event SpeechDataChangedDelegate SpeechDataChanged;

        /// <summary>
        /// Raised by calculateSRT with the new value, but only when it differs from the previous
        /// SRT.
        /// </summary>
        public delegate void SrtChangedDelegate(SpeechData speechData, double newSrt);
        public event SrtChangedDelegate SrtChanged;

        /// <summary>
        /// Signal types, transducer, materials, comment and PTA values are not taken here and keep
        /// their field defaults until set or loaded.
        /// </summary>
        public SpeechData(EarSide earSide, EarSide earSideInCh1, EarSide earSideInCh2, Ch2EarSide ch2EarSide, THCondidtion thCondidtion, ConductionTypes conduction, ConductionTypes conductionCh2, SpeechMeasurementTypes measurementtype, SubMeasurementTypes measurementSubType, bool readOnly)
            : base(readOnly)
        {
            this.ch2EarSide = ch2EarSide;
            this.earSide = earSide;
            this.earSideInCh1 = earSideInCh1;
            this.earSideInCh2 = earSideInCh2;
            this.thCondidtion = thCondidtion;
            this.conduction = conduction;
            this.conductionCh2 = conductionCh2;
            this.measurementtype = measurementtype;
            this.measurementsubtype = measurementSubType;
        }

        /// <summary>
        /// Fixed for this class, so every instance reports a speech test.
        /// </summary>
        public override TestType TestType
        {
            get
            {
                return TestType.Speech;
            }
        }


        #region Generic reading and saving override methods

        /// <summary>
        /// Mandatory elements are parsed directly; optional ones are first checked for null and
        /// otherwise keep their current values. Enum.Parse and Boolean.Parse throw on text that
        /// matches no value, which aborts the load part-way. Curve points are appended to any
        /// already present, and no SpeechDataChanged events are raised.
        /// </summary>
        public override void LoadData(XmlElement root)
        {
            earSide = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, "EarSide").InnerText);
            if (XmlHelper.SelectSingleNode(root, "EarSideInCh1") != null)
            {
                earSideInCh1 = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, "EarSideInCh1").InnerText);
            }
            if (XmlHelper.SelectSingleNode(root, "EarSideInCh2") != null)
            {
                earSideInCh2 = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, "EarSideInCh2").InnerText);
            }
            if (XmlHelper.SelectSingleNode(root, "Ch2EarSide") != null)
            {
                ch2EarSide = (Ch2EarSide)Enum.Parse(typeof(Ch2EarSide), XmlHelper.SelectSingleNode(root, "Ch2EarSide").InnerText);
            }
            // The element names differ from the field names ("THConditionTest", "ConductionTest",
            // "MUCLMeasurementType" for the sub-type), and SaveData must write the same names for
            // data to round-trip.
            thCondidtion = (THCondidtion)Enum.Parse(typeof(THCondidtion), XmlHelper.SelectSingleNode(root, "THConditionTest").InnerText);
            conduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode(root, "ConductionTest").InnerText);
            if (XmlHelper.SelectSingleNode(root, "ConductionInCh2") != null)
            {
                conductionCh2 = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode(root, "ConductionInCh2").InnerText);
            }
            if (XmlHelper.SelectSingleNode(root, "DualChannelCh1") != null)
            {
                dualChannelCh1 = Boolean.Parse(XmlHelper.SelectSingleNode(root, "DualChannelCh1").InnerText);
            }
            if (XmlHelper.SelectSingleNode(root, "DualChannelCh2") != null)
            {
                dualChannelCh2 = Boolean.Parse(XmlHelper.SelectSingleNode(root, "DualChannelCh2").InnerText);
            }
            measurementtype = (SpeechMeasurementTypes)Enum.Parse(typeof(SpeechMeasurementTypes), XmlHelper.SelectSingleNode(root, "SpeechMeasurementType").InnerText);
            measurementsubtype = (SubMeasurementTypes)Enum.Parse(typeof(SubMeasurementTypes), XmlHelper.SelectSingleNode(root, "MUCLMeasurementType").InnerText);
            signalType = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode(root, "SignalType").InnerText);
            signalTypeMasking = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode(root, "SignalTypeMasking").InnerText);
            transducerType = XmlHelper.SelectSingleNode(root, "TransducerType").InnerText;
            material1 = (SpeechMaterial)Enum.Parse(typeof(SpeechMaterial), XmlHelper.SelectSingleNode(root, "MaterialType1").InnerText);
            material2 = (Syllabic)Enum.Parse(typeof(Syllabic), XmlHelper.SelectSingleNode(root, "MaterialType2").InnerText);
            WrxComment = XmlHelper.SelectSingleNode(root, "AdditionalComment").InnerText;
            
            // XmlConvert parses culture-invariantly, matching the XmlConvert.ToString used in
            // SaveData.
            if (XmlHelper.SelectSingleNode(root, "PTAAC") != null)
            {
                sp_pta_ac = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(root, "PTAAC").InnerText);
            }
            if (XmlHelper.SelectSingleNode(root, "PTABC") != null)
            {
                sp_pta_bc = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(root, "PTABC").InnerText);
            }
            
            // Label coordinates are read from a nested "LabelPosition" element when present, else
            // straight from the root; SaveData always writes the nested form.
            XmlElement labelRoot = XmlHelper.SelectSingleNode(root, "LabelPosition") ?? root;
            if (XmlHelper.SelectSingleNode(labelRoot, "LabelPositionX") != null)
            {
                labelCoordinates.X = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(labelRoot, "LabelPositionX").InnerText);
            }
            if (XmlHelper.SelectSingleNode(labelRoot, "LabelPositionY") != null)
            {
                labelCoordinates.Y = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(labelRoot, "LabelPositionY").InnerText);
            }

            // The XPath union picks up points stored under either element name, in document order;
            // the list is not re-sorted here, and the SRT is recomputed once after all points are
            // in.
            foreach (XmlElement curveElementNode in XmlHelper.SelectNodes(root, "SpeechThresholdNode|SpeechScore"))
            {
                _curve.Add(new SpeechPoint(curveElementNode));
            }

            //recalculate the SRT
            calculateSRT();
        }

        /// <summary>
        /// Appends one "AudSpeechTest" element with the settings, PTA values, label position and
        /// one child per curve point written by SpeechPoint.SaveToXml. It returns the parent passed
        /// in, not the new element.
        /// </summary>
        public override XmlElement SaveData(XmlElement parent)
        {
            XmlElement root = XmlHelper.AddElement(parent, "AudSpeechTest");

            // Every optional element is always written, so a saved file always carries the channel
            // and dual-channel data that LoadData treats as optional.
            XmlHelper.AddElement(root, "EarSide", EarSide.ToString());
            XmlHelper.AddElement(root, "EarSideInCh1", earSideInCh1.ToString());
            XmlHelper.AddElement(root, "EarSideInCh2", earSideInCh2.ToString());
            XmlHelper.AddElement(root, "Ch2EarSide", ch2EarSide.ToString());
            XmlHelper.AddElement(root, "THConditionTest", THCondition.ToString());
            XmlHelper.AddElement(root, "ConductionTest", Conduction.ToString());
            XmlHelper.AddElement(root, "ConductionInCh2", conductionCh2.ToString());
            XmlHelper.AddElement(root, "DualChannelCh1", dualChannelCh1.ToString());
            XmlHelper.AddElement(root, "DualChannelCh2", dualChannelCh2.ToString());
            XmlHelper.AddElement(root, "SpeechMeasurementType", Measurementtype.ToString());
            XmlHelper.AddElement(root, "MUCLMeasurementType", SubMeasurementType.ToString());

            XmlHelper.AddElement(root, "SignalType", SignalType.ToString());
            XmlHelper.AddElement(root, "SignalTypeMasking", SignalTypeMasking.ToString());

            XmlHelper.AddElement(root, "TransducerType", transducerType);
            XmlHelper.AddElement(root, "MaterialType1", material1.ToString());    
            XmlHelper.AddElement(root, "MaterialType2", material2.ToString());    
            XmlHelper.AddElement(root, "AdditionalComment", _additionalComment);
            XmlHelper.AddElement(root, "PTAAC", XmlConvert.ToString(sp_pta_ac));
            XmlHelper.AddElement(root, "PTABC", XmlConvert.ToString(sp_pta_bc));

            XmlElement position = XmlHelper.AddElement(root, "LabelPosition");
            XmlHelper.AddElement(position, "LabelPositionX",XmlConvert.ToString(labelCoordinates.X));
            XmlHelper.AddElement(position, "LabelPositionY", XmlConvert.ToString(labelCoordinates.Y));

            // Points are written in current list order, which LoadData keeps when reading them
            // back.
            foreach (SpeechPoint threshold in _curve)
            {
                threshold.SaveToXml(root);
            }

            return parent;
        }
        #endregion
        #region data properties

        /// <summary>
        /// The speech type <seealso cref="SpeechMaterial"/>
        /// </summary>
        public SpeechMaterial SpeechType
        {
            get { return material1; }
            set { material1 = value; }
        }

        /// <summary>
        /// The speech type <seealso cref="Syllabic"/>
        /// </summary>
        public Syllabic SyllabicType
        {
            get { return material2; }
            set { material2 = value; }
        }

        /// <summary>
        /// The Masking input type
        /// </summary>
        public InputTypes SignalTypeMasking
        {
            get { return signalTypeMasking; }

            set { signalTypeMasking = value; }
        }

        /// <summary>
        /// The input type<seealso cref="InputTypes"/>
        /// </summary>
        public InputTypes SignalType
        {
            get { return signalType; }

            set { signalType = value; }
        }

        /// <summary>
        /// The ear side.
        /// </summary>
        public EarSide EarSide
        {
            get { return earSide; }
            set
            {
                // Only this setter notifies; subscribers get a Changed event carrying the first
                // curve point, and nothing is raised while the curve is empty.
                earSide = value;

                if (SpeechDataChanged != null)
                {
                    if (_curve.Count > 0)
                    {
                        SpeechDataChanged(this, SpeechDataChangeType.Changed, _curve[0]);
                    }
                }
            }
        }

        /// <summary>
        /// The GeneralEarSide Ch1.
        /// </summary>
        public EarSide EarSideInCh1
        {
            get { return earSideInCh1; }
            set { earSideInCh1 = value; }
        }

        /// <summary>
        /// The GeneralEarSide Ch2.
        /// </summary>
        public EarSide EarSideInCh2
        {
            get { return earSideInCh2; }
            set { earSideInCh2 = value; }
        }

        /// <summary>
        /// Ch2 GeneralEarSide if in second channel mode. Otherwise not used
        /// </summary>
        public Ch2EarSide Ch2EarSide
        {
            get { return ch2EarSide; }
            set { ch2EarSide = value; }
        }

        /// <summary>
        /// Read-only here; conduction changes only through the constructor or LoadData.
        /// </summary>
        public ConductionTypes Conduction
        {
            get { return conduction; }
        }

        public ConductionTypes ConductionCh2
        {
            get { return conductionCh2; }
            set { conductionCh2 = value; }
        }

        /// <summary>
        /// If true, use Ch1 for dual channel. If false, use Ch1 for first channel.
        /// </summary>
        public bool DualChannelCh1
        {
            get { return dualChannelCh1; }
            set { dualChannelCh1 = value; }
        }

        /// <summary>
        /// If true, use Ch2 for dual channel. If false, use Ch2 for first channel.
        /// </summary>
        public bool DualChannelCh2
        {
            get { return dualChannelCh2; }
            set { dualChannelCh2 = value; }
        }


        /// <summary>
        /// "LMSB"  or "MCL" 
        /// </summary>
        public SpeechMeasurementTypes Measurementtype
        {
            // Measurement type and sub-type have no setters; AddThreshold checks the type to
            // switch to single-point RawSpeech handling.
            get { return measurementtype; }
        }

        /// <summary>
        /// "dB"  or "%" 
        /// </summary>
        public SubMeasurementTypes SubMeasurementType
        {
            get { return measurementsubtype; }
        }

        /// <summary>
        /// Indicates if Thresholding or pretesting.
        /// </summary>
        public THCondidtion THCondition
        {
            get { return thCondidtion; }
            set { thCondidtion = value; }
        }

        /// <summary>
        /// Curve
        /// </summary>
        public IEnumerable<SpeechPoint> Curve
        {
            // Returns the internal list itself, so a caller enumerating it sees later changes, and
            // a List enumeration fails if AddThreshold, DeleteThreshold or Clear runs during it.
            get { return _curve; }
        }

        /// <summary>
        /// WRx comment 
        /// </summary>
        public string WrxComment
        {
            get { return _additionalComment; }
            set { _additionalComment = value; }
        }

        /// <summary>
        /// First channel PTA AC
        /// </summary>
        public double PTA_AC
        {
            get { return sp_pta_ac; }
            set { sp_pta_ac = value; }
        }

        /// <summary>
        /// First channel PTA BC
        /// </summary>
        public double PTA_BC
        {
            get { return sp_pta_bc; }
            set { sp_pta_bc = value; }
        }

        /// <summary>
        /// The transducer type
        /// </summary>
        public string Transducer
        {
            get { return transducerType; }

            set { transducerType = value; }
        }

        /// <summary>
        /// The Speech Recognition Threshold
        /// </summary>
        public double SRT
        {
            // Derived value; calculateSRT sets it whenever the curve changes through this class or
            // on load, and double.MinValue means no SRT could be found.
            get { return _SRT; }
        }


        #endregion
        #region operator methods

        /// <summary>
        /// Walks the curve in list order, looking only at points whose Status is SameAsPrevious. A
        /// point scoring exactly 50 gives the SRT directly; otherwise the first adjacent pair with
        /// the lower point below 50 and the next above 50 is linearly interpolated. Example:
        /// intensity 40 at score 30, then intensity 80 at score 70, gives 40 + (50 - 30) * (40 /
        /// 40) = 60.
        /// </summary>
        private void calculateSRT()
        {
            SpeechPoint ampScore = null;
            SpeechPoint smallestAbove = null;
            SpeechPoint found = null;

            foreach (SpeechPoint sp in _curve)
            {
                // only calculate with threshold that arent retesting
                if (sp.Status != ThresholdStatus.SameAsPrevious)
                {
                    // Any point with another status breaks the chain, so a below-50 point cannot
                    // pair with a point after it.
                    ampScore = null;
                    continue;
                }

                // find the 50% score
                if (found == null && sp.Score == 50)
                {
                    // The first exact 50 seen wins over any interpolation, even if a pair is found
                    // later in the loop.
                    found = sp;
                }

                // only try to calculate if we have the last score and the new score is
                // above 50%
                if (ampScore != null && sp.Score > 50)
                {
                    // The loop stops at the first crossing, so later points, including a later
                    // exact 50, are not examined.
                    smallestAbove = sp;
                    break;
                }

                // Only a below-50 point can start a pair; a score of 50 or more without a pair
                // clears the candidate, so both points must be consecutive in the walk.
                if (sp.Score < 50)
                {
                    ampScore = sp;
                }
                else
                {
                    ampScore = null;
                }
            }

            double newSrt;

            if (found != null)
            {
                newSrt = found.Intensity;
            }
            else if (ampScore != null && smallestAbove != null)
            {
                newSrt = ampScore.Intensity + (50 - ampScore.Score) * ((smallestAbove.Intensity - ampScore.Intensity) / (smallestAbove.Score - ampScore.Score));
            }
            else
            {
                newSrt = Double.MinValue;
            }

            // Exact comparison skips the event when nothing changed; a result of double.MinValue
            // on a curve that already had none also raises nothing.
            if (newSrt == SRT)
            {
                return;
            }

            _SRT = newSrt;

            if (SrtChanged != null)
            {
                SrtChanged(this, _SRT);
            }
        }

        /// <summary>
        /// Adds a SpeechPoint. If a point with the same intensity already exists it is replaced
        /// </summary>
        /// <param name="threshold">The SpeechPoint to add</param>
        public void AddThreshold(SpeechPoint threshold)
        {
            // A null point is ignored without any event.
            if (threshold == null)
            {
                return;
            }

            // For RawSpeech the first point is swapped for the new one, with Removed raised for
            // the old point and Added for the new one. Execution then continues into the intensity
            // check below, which now finds the swapped-in point.
            if (measurementtype == SpeechMeasurementTypes.RawSpeech && _curve.Count > 0)
            {
                if (SpeechDataChanged != null)
                {
                    SpeechDataChanged(this, SpeechDataChangeType.Removed, _curve[0]);
                }
                
                _curve[0] = threshold;

                calculateSRT();
                
                if (SpeechDataChanged != null)
                {
                    SpeechDataChanged(this, SpeechDataChangeType.Added, threshold);
                }
            }

            // Intensity acts as the key: a new intensity is added and the list is sorted by
            // SpeechPoint's own ordering; an existing one is replaced in place and reported as
            // Changed.
            if (!_curve.Any(t => t.Intensity == threshold.Intensity))
            {
                _curve.Add(threshold);
                _curve.Sort();
                calculateSRT();

                if (SpeechDataChanged != null)
                {
                    SpeechDataChanged(this, SpeechDataChangeType.Added, threshold);
                }
            }
            else
            {
                // Replaces the first point with that intensity and keeps its position, so no
                // re-sort is needed.
                int index = _curve.IndexOf(_curve.First(n => n.Intensity == threshold.Intensity));

                _curve[index] = threshold;

                calculateSRT();

                if (SpeechDataChanged != null)
                {
                    SpeechDataChanged(this, SpeechDataChangeType.Changed, threshold);
                }
            }
        }

        /// <summary>
        /// Find a SpeechPoint in the Curve with the same Intensity and Score.
        /// </summary>
        /// <param name="intensity">Intensity</param>
        /// <param name="score">Score</param>
        /// <returns>index in list or int.MinValue</returns>
        public int FindPoint(int intensity, int score)
        {
            // Exact match on both intensity and score; the first match in list order is returned,
            // and int.MinValue, not -1, means none.
            for (int i = 0; i < _curve.Count; i++)
            {
                if ((intensity == _curve[i].Intensity) && (score == _curve[i].Score))
                {
                    return i;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Find a SpeechPoint in the Curve, such that it is within a given score and intensity margin.
        /// </summary>
        /// <param name="intensity">The Intensity.</param>
        /// <param name="score">The score.</param>
        /// <param name="intensityMargin">The intensity margin.</param>
        /// <param name="scoreMargin">The score margin.</param>
        /// <returns>Index in list or int.MinValue</returns>
        public int FindPoint(int intensity, int score, int intensityMargin, int scoreMargin)
        {
            for (int i = 0; i < _curve.Count; i++)
            {
                // Both windows are inclusive. Example: intensity 52 with intensityMargin 5 matches
                // a point at 50, since 45 <= 52 <= 55; the score test works the same way.
                if ((intensity >= _curve[i].Intensity - intensityMargin) && (intensity <= _curve[i].Intensity + intensityMargin) && (score >= _curve[i].Score - scoreMargin) && (score <= _curve[i].Score + scoreMargin))
                {
                    return i;
                }
            }

            return int.MinValue;
        }

        /// <summary>
        /// Finds a SpeechPoint with a specific intensity. Null if it doesn't exist
        /// </summary>
        /// <param name="intensity">The intensity</param>
        /// <returns>The SpeechPoint</returns>
        public SpeechPoint FindPoint(double intensity)
        {
            // Exact equality on the double intensity; returns the first match or null.
            return _curve.FirstOrDefault(t => intensity == t.Intensity);
        }

        /// <summary>
        /// Delete SpeechPoint from the speech curve
        /// </summary>
        /// <param name="intensity">The intensity</param>
        /// <param name="score">The score</param>
        /// <returns>True if a point with the intensity exists</returns>
        public bool DeleteThreshold(double intensity, int score)
        {
            bool exists = false;
            // Stops at the first point with the given intensity. That point is removed only if its
            // score also matches, but the result is true either way. Example: with a point at
            // intensity 40 and score 30, deleting (40, 70) removes nothing and still returns true.
            for (int i = 0; i < _curve.Count; i++)
            {
                SpeechPoint threshold = _curve[i];
                if (threshold.Intensity == intensity)
                {
                    if (threshold.Score == score)
                    {
                        _curve.RemoveAt(i);
                        // The SRT is recomputed before the Removed event, so handlers already see
                        // the updated SRT.
                        calculateSRT();

                        if (SpeechDataChanged != null)
                        {
                            SpeechDataChanged(this, SpeechDataChangeType.Removed, threshold);
                        }
                    }

                    exists = true;
                    break;
                }
            }

            return exists;
        }
        #endregion
        #region misc methods
        /// <summary>
        /// Compare for sorting
        /// </summary>
        public int CompareTo(object obj)
        {
            //the list that objs are put in is sorted , as such no need to compare the rest of the fields
            if ((earSide != ((SpeechData)obj).EarSide) || (ch2EarSide != ((SpeechData)obj).ch2EarSide) || (thCondidtion != ((SpeechData)obj).thCondidtion) || (conduction != ((SpeechData)obj).conduction) || (measurementtype != ((SpeechData)obj).measurementtype) || (measurementsubtype != ((SpeechData)obj).measurementsubtype) || (transducerType != ((SpeechData)obj).transducerType) || (signalType != ((SpeechData)obj).signalType) || (signalTypeMasking != ((SpeechData)obj).signalTypeMasking))
            {
                // Returns 1 if any of the nine compared settings differs and 0 if all match; it
                // never returns -1, so it acts as an equality test rather than an ordering. Curve,
                // materials, per-channel ear sides and ConductionCh2 are not compared. A
                // non-SpeechData argument makes the cast throw.
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Clone the speech data with a copy of the curve
        /// </summary>
        /// <returns>The cloned SpeechData</returns>
        public object Clone()
        {
            // MemberwiseClone copies the event fields too, so the clone raises events to the same
            // subscribers as the original until they are cleared.
            SpeechData cloned = this.MemberwiseClone() as SpeechData;
            // A fresh list of cloned points keeps changes to the clone's curve from reaching the
            // original.
            cloned._curve = new List<SpeechPoint>();

            foreach (SpeechPoint threshold in _curve)
            {
                cloned._curve.Add((SpeechPoint)threshold.Clone());
            }

            return cloned;
        }

        internal SpeechData ModifiableClone()
        {
            SpeechData cloned = (SpeechData)Clone();
            // Same result as CloneAsWriteable: a deep curve copy with readOnly forced off.
            cloned.readOnly = false;

            return cloned;
        }

        internal void ClearSpeechDataChangedHandler()
        {
            // Only detaches SpeechDataChanged; SrtChanged subscribers stay, unlike ResetEvents.
            SpeechDataChanged = null;
        }

        public void FireSpeechDataChanged()
        {
            // Requires at least one subscriber and a non-empty curve; with no subscriber or no
            // points the call throws.
            SpeechDataChanged(this, SpeechDataChangeType.Changed, _curve[0]);
        }

        public void Clear()
        {
            // Each point is reported as Removed before the list is emptied, so handlers can still
            // read the curve while handling the events.
            if (SpeechDataChanged != null)
            {
                foreach (SpeechPoint point in this.Curve)
                {
                    SpeechDataChanged(this, SpeechDataChangeType.Removed, point);
                }
            }

            // The SRT is not recomputed here and keeps its last value.
            _curve.Clear();
        }
        #endregion



        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public SpeechData CloneAsWriteable()
        {
            // A deep copy of the curve; the copy shares event subscribers with this instance, as
            // Clone does.
            SpeechData newData = (SpeechData)Clone();
            newData.readOnly = false;
            return newData;
        }

        /// <summary>
        /// Drops every subscriber of this speech data's events.
        /// </summary>
        public void ResetEvents()
        {
            // Clears both events, covering the subscribers a clone inherits from MemberwiseClone.
            SpeechDataChanged = null;
            SrtChanged = null;
        }
    }
}
