using System;
using System.Xml;
using System.Globalization;

using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.XmlTools;
using ZALNERO.AUD.AUDCommon;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Template class to create various frequency, intensity nodes.
    /// </summary>
    public class TonePoint : System.IComparable, System.ICloneable
    {
        #region Properties

        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get { return strComment; }
            set { strComment = value; }
        }

        /// <summary>
        /// Transducer.
        /// </summary>
        public string Transducer
        {
            get { return strTransducer; }
            set { strTransducer = value; }
        }

        /// <summary>
        /// Masked Threshold for Bone conduction Testing.
        /// </summary>
        public double MaskedThersholdIntensity
        {
            get { return maskedThersholdIntensity; }
            set { maskedThersholdIntensity = value; }
        }

        /// <summary>
        /// Masked Threshold Masked Intensity for BC Testing.
        /// </summary>
        public double MaskedThresholdIntensityMasked
        {
            get { return maskedThresholdIntensityMask; }
            set { maskedThresholdIntensityMask = value; }
        }

        /// <summary>
        /// Masked Threshold Status for BC Testing.
        /// </summary>
        public ThresholdStatus MaskedThresholdStatus
        {
            get { return maskedThresholdStatus; }
            set { maskedThresholdStatus = value; }
        }

        /// <summary>
        /// Masking Conduction Type for which masked thresholds are captured.
        /// </summary>
        public ConductionTypes MaskingConduction
        {
            get { return maskingConduction; }
            set { maskingConduction = value; }
        }

        /// <summary>
        /// Intensity.
        /// </summary>
        public double UnmaskedIntensity
        {
            get { return unmaskedIntensity; }
            set { unmaskedIntensity = value; }
        }

        /// <summary>
        /// Unmasked Threshold Status for BC Testing.
        /// </summary>
        public ThresholdStatus UmaskedThresholdStatus
        {
            get { return umaskedThresholdStatus; }
            set { umaskedThresholdStatus = value; }
        }

        /// <summary>
        /// How well the threshold was maskedfor BC Testing.
        /// </summary>
        public MaskingStatusColor CorrectlyMasked
        {
            get { return correctlyMasked; }
            set { correctlyMasked = value; }
        }

        public double Intensity
        {
            get
            {
                // Same result as GetMostValuableIntensity: the masked threshold wins whenever
                // HasMaskedThreshold holds, otherwise the unmasked value, which may itself still
                // be the sentinel.
                return HasMaskedThreshold ? MaskedThersholdIntensity : UnmaskedIntensity;
            }
        }

        /// <summary>
        /// The frequency of the node.
        /// </summary>
        public double Frequency
        {
            get
            {
                return frequency;
            }
            set
            {
                frequency = value;
            }
        }

        public bool HasMaskedThreshold
        {
            get
            {
                // A masked threshold counts only when both the masked threshold and its masking
                // level differ from the sentinel -2147483648.0. One without the other reports no
                // masked threshold.
                return (MaskedThersholdIntensity != -2147483648.0) && (maskedThresholdIntensityMask != -2147483648.0);
            }
        }

        public bool HasUnmaskedThreshold
        {
            get
            {
                return (UnmaskedIntensity != -2147483648.0);
            }
        }

        public bool HasMaskedBSAConditions
        {
            get
            {
                // Exact double equality: 40.0 and 40.0 qualify, 40.0 and 40.5 do not. Both
                // thresholds must also be present.
                return HasMaskedThreshold && HasUnmaskedThreshold
                   && MaskedThersholdIntensity == UnmaskedIntensity;
            }
        }

        #endregion
        #region Intialization

        /// <summary>
        /// Contructor of class.
        /// </summary>
        /// <param name="frequency">Frequency of node.</param>
        /// <param name="intensity">Intensity of node.</param>
        public TonePoint(double frequency, double intensity, double intensityMask, ThresholdStatus status, string strTransducer, ConductionTypes MaskingConductionTyps)
        {
            maskingConduction = MaskingConductionTyps;
            this.frequency = frequency;
            this.strTransducer = strTransducer;
            
            this.correctlyMasked = CorrectlyMasked;
            // The masking level decides which pair is filled. For example, 40 fills the masked
            // threshold, level and status, while the sentinel -2147483648.0 fills the unmasked
            // intensity and status. The other pair keeps its sentinel or default values.
            if (intensityMask != -2147483648.0)
            {
                maskedThersholdIntensity = intensity;
                maskedThresholdIntensityMask = intensityMask;
                maskedThresholdStatus = status;       
            }
            else
            {
                unmaskedIntensity = intensity;
                umaskedThresholdStatus = status;
 
            }
        }

        /// <summary>
        /// Constructor of class
        /// </summary>
        /// <param name="tonePointNode"></param>
        public TonePoint(XmlNode tonePointNode, CultureInfo cu)
        {
            // Frequency is read from the Amplitude element, the same element SaveAsXML writes it
            // to. Every element read here is required; a missing one fails the cast chain or
            // InnerText access instead of falling back to a default.
            this.Frequency = double.Parse(XmlHelper.SelectSingleNode((XmlElement)tonePointNode, GeneralCST.Amplitude).InnerText, cu);
            this.MaskedThersholdIntensity = double.Parse(XmlHelper.SelectSingleNode((XmlElement)tonePointNode, GeneralCST.MaskedThresholdIntensity).InnerText, cu);
            this.MaskedThresholdIntensityMasked = double.Parse(XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.MaskedThresholdIntensityMasked).InnerText, cu);
            // Statuses and other enums are stored by name, matching the ToString calls in
            // SaveAsXML. An unknown name makes Enum.Parse throw.
            this.MaskedThresholdStatus = (ThresholdStatus)Enum.Parse(typeof(ThresholdStatus), XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.MaskedThresholdStatus).InnerText);
            this.UnmaskedIntensity = double.Parse(XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.UnmaskedThresholdIntensity).InnerText, cu);
            this.UmaskedThresholdStatus = (ThresholdStatus)Enum.Parse(typeof(ThresholdStatus), XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.UnmaskedThresholdStatus).InnerText);
            this.Comment = XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.Comment).InnerText;
            this.Transducer = XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.Transducer).InnerText;
            
            // MaskingConduction and CorrectlyMasked are optional. Without them the field defaults
            // stay (ConductionTypes.None and the default MaskingStatusColor).
            if (XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.MaskingConduction) != null)
                this.MaskingConduction = (ConductionTypes)Enum.Parse(typeof(ConductionTypes), XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.MaskingConduction).InnerText);

            if (XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.CorrectlyMasked) != null)
                this.correctlyMasked = (MaskingStatusColor)Enum.Parse(typeof(MaskingStatusColor), XmlHelper.SelectSingleNode((XmlElement)tonePointNode, AUDCST.CorrectlyMasked).InnerText);
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        internal TonePoint()
        {
        }

        #endregion
        #region Public Functions
        /// <summary>
        /// Returns which intensity is more valuable to user. If masked intensity is available then that can be shown otherise unmasked intensity.
        /// </summary>
        /// <returns></returns>
        public double GetMostValuableIntensity()
        {
          return  HasMaskedThreshold ? MaskedThersholdIntensity : UnmaskedIntensity;
        }

        /// <summary>
        /// Returns which intensity is more valuable to user. If masked intensity is available then that can be shown otherise unmasked intensity.
        /// </summary>
        /// <returns></returns>
        public double GetMostValuableMaskedIntensity()
        {
            // With a masked threshold this returns the masking level, not the threshold. Without
            // one it falls back to the unmasked intensity.
            return HasMaskedThreshold ? maskedThresholdIntensityMask : UnmaskedIntensity;
        }
        /// <summary>
        /// Method to save object as an XML document
        /// </summary>
        /// <param name="toneElement"></param>
        public virtual void SaveAsXML(XmlElement toneElement, CultureInfo cu)
        {
           
            // Numbers are written with the caller's culture, so the XML constructor must be given
            // the same culture to read them back.
            XmlElement TonePointElement = XmlHelper.AddElement(toneElement, AUDCST.TonePoint);
            XmlHelper.AddElement(TonePointElement, GeneralCST.Amplitude, this.Frequency.ToString(cu));
            XmlHelper.AddElement(TonePointElement, GeneralCST.MaskedThresholdIntensity, this.MaskedThersholdIntensity.ToString(cu));
            XmlHelper.AddElement(TonePointElement, AUDCST.MaskedThresholdIntensityMasked, this.MaskedThresholdIntensityMasked.ToString(cu));
            XmlHelper.AddElement(TonePointElement, AUDCST.MaskedThresholdStatus, MaskedThresholdStatus.ToString());
            XmlHelper.AddElement(TonePointElement, AUDCST.UnmaskedThresholdIntensity, this.UnmaskedIntensity.ToString(cu));
            XmlHelper.AddElement(TonePointElement, AUDCST.UnmaskedThresholdStatus, UmaskedThresholdStatus.ToString());
            XmlHelper.AddElement(TonePointElement, AUDCST.Comment, this.Comment);
            // A null transducer is written as an empty element, so reading it back gives "" rather
            // than null.
            XmlHelper.AddElement(TonePointElement, AUDCST.Transducer, this.Transducer == null? "" : this.Transducer);
            XmlHelper.AddElement(TonePointElement, AUDCST.MaskingConduction, this.MaskingConduction.ToString());
            XmlHelper.AddElement(TonePointElement, AUDCST.CorrectlyMasked, this.correctlyMasked.ToString());
        }

        #endregion Public Functions

        #region CompareFunctions

        /// <summary>
        /// Function to compare the tests based on the frequency. This is used for sorting.
        /// </summary>
        /// <param name="obj">Object of tonePoint</param>
        /// <returns>int - 0 / 1 / -1 -> based on comparisons</returns>
        public int CompareTo(object obj)
        {
            // Orders by frequency only; points at the same frequency compare as equal. The
            // argument is cast directly, so a non-TonePoint throws InvalidCastException and null
            // throws NullReferenceException.
            if (this.frequency > ((TonePoint)obj).frequency)
                return 1;
            else if(this.frequency < ((TonePoint)obj).frequency)
                return -1;
            else return 0;
        }

        #endregion // CompareFunction

        #region ICloneable Members

        /// <summary>
        /// A shallow copy is enough here because every field is a value type, an enum or an
        /// immutable string.
        /// </summary>
        public object Clone()
        {
            TonePoint newTonePoint = this.MemberwiseClone() as TonePoint;
            return newTonePoint;
        }

        #endregion

        #region Data Members

        /// <summary>
        /// frequency.
        /// </summary>
        protected double frequency = -2147483648.0;

        /// <summary>
        /// masked thershold intensity of bc masking.
        /// </summary>
        protected double maskedThersholdIntensity = -2147483648.0;

        /// <summary>
        /// masked threshold intesity of bc masking
        /// </summary>
        protected double maskedThresholdIntensityMask = -2147483648.0;

        /// <summary>
        /// Masked Threshold Status of BC masking
        /// </summary>
        protected ThresholdStatus maskedThresholdStatus = ThresholdStatus.Undefined;

        /// <summary>
        /// Masking Conduction for which masked threshold are capture
        /// </summary>
        protected ConductionTypes maskingConduction = ConductionTypes.None;

        /// <summary>
        /// How well the threshold was masked.
        /// </summary>
        protected MaskingStatusColor correctlyMasked;

        /// <summary>
        /// unmasked intensity of BC masking.
        /// </summary>
        protected double unmaskedIntensity = -2147483648.0;

        /// <summary>
        /// Threshold status of unmasked of BC masking.
        /// </summary>
        protected ThresholdStatus umaskedThresholdStatus = ThresholdStatus.Undefined;

        /// <summary>
        /// Comment.
        /// </summary>
        protected string strComment = "";

        /// <summary>
        /// Points built through the internal default constructor start with transducer AUDCST.Other
        /// and with every intensity at the sentinel.
        /// </summary>
        protected string strTransducer = AUDCST.Other;
        #endregion
    }
}
