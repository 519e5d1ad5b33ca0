/*
 * Holds one MLD test result: a frequency and the S0, SPi and NPi thresholds, where Double.MinValue
 * marks a threshold as not measured. Each property setter that changes a value raises DataChanged
 * with the instance itself. DeleteThreshold and ClearMeasurementData also raise DataChanged, even
 * when nothing changed. LoadData and SaveData move the four values to and from XML child elements.
 * Copies are shallow, and GetClone or CloneAsWriteable return one with read-only cleared.
 */
namespace ZALNERO.AUD.AUDData
{
    using System;
    using System.Xml;
    using ZenveNo.XmlTools;
    using ZALNERO.AUD.AUDCommon.Enums;
    using ZenveNo.GeneralSuiteAndModuleInterface;
    using ZenveNo.AudiogramSuiteAndModuleInterface;

    /// <summary>
    /// Handlers receive the whole changed instance rather than the new value, so they read back
    /// whichever property they need.
    /// </summary>
    public delegate void MldDataChangedDelegate (MLDData measuredSpeechData);

    public class MLDData : TestData,
                           ICloneable
    {
        private int frequency;
        /// <summary>
        /// Double.MinValue is the "no threshold" marker that DeleteThreshold and
        /// ClearMeasurementData restore and that SaveData writes out unchanged.
        /// </summary>
        private double measuredDataSThresholdS0 = Double.MinValue;
        private double measuredDataSThresholdSPi = Double.MinValue;
        private double measuredDataSThresholdNPi = Double.MinValue;

        public event MldDataChangedDelegate DataChanged;

        #region C'Tor, D'Tor, Finalizer
        /// <summary>
        /// Frequency stays 0 here until set or loaded.
        /// </summary>
        public MLDData (bool readOnly)
            : base(readOnly) { }

        public MLDData(int freq, bool readOnly)
            : base(readOnly)
        {
            this.frequency = freq;
        }
        #endregion C'Tor, D'Tor, Finalizer

        #region Public Properties
        public int Frequency
        {
            get { return this.frequency; }
            set
            {
                // Assigning the current value returns early without notifying; e.g. setting 500
                // when it is already 500 raises nothing.
                if (this.frequency == value) { return; }
                this.frequency = value;

                if (this.DataChanged != null)
                {
                    this.DataChanged(this);
                }
            }
        }

        public double S0Threshold
        {
            get { return this.measuredDataSThresholdS0; }
            set
            {
                // Exact double comparison: 20.0 to 20.0 is silent, but 20.0 to 20.000001 raises
                // DataChanged.
                if (this.measuredDataSThresholdS0 == value) { return; }
                this.measuredDataSThresholdS0 = value;

                if (this.DataChanged != null)
                {
                    this.DataChanged(this);
                }
            }
        }

        public double SPiThreshold
        {
            get { return this.measuredDataSThresholdSPi; }
            set
            {
                if (this.measuredDataSThresholdSPi == value) { return; }
                this.measuredDataSThresholdSPi = value;

                if (this.DataChanged != null)
                {
                    this.DataChanged(this);
                }
            }
        }

        public double NPiThreshold
        {
            get { return this.measuredDataSThresholdNPi; }
            set
            {
                if (this.measuredDataSThresholdNPi == value) { return; }
                this.measuredDataSThresholdNPi = value;

                if (this.DataChanged != null)
                {
                    this.DataChanged(this);
                }
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Writes the field directly, bypassing the setter's equality check. A signal value
        /// matching no case leaves all thresholds untouched but still notifies.
        /// </summary>
        public void DeleteThreshold(MLDSignal signal)
        {
            switch (signal)
            {
                case MLDSignal.S0:
                    this.measuredDataSThresholdS0 = Double.MinValue;
                    break;
                case MLDSignal.NPi:
                    this.measuredDataSThresholdNPi = Double.MinValue;
                    break;
                case MLDSignal.SPi:
                    this.measuredDataSThresholdSPi = Double.MinValue;
                    break;
            }
            
            // Raised once, unconditionally, even when the threshold was already Double.MinValue.
            if (this.DataChanged != null)
            {
                this.DataChanged(this);
            }
        }

        /// <summary>
        /// Return TestType of association descendant
        /// </summary>
        public override TestType TestType
        {
            get { return TestType.MLD; }
        }

        /// <summary>
        /// Clear measurement data of mld association
        /// </summary>
        public void ClearMeasurementData()
        {
            // Fields are reset directly so listeners get a single notification rather than one per
            // threshold.
            this.measuredDataSThresholdS0 = Double.MinValue;
            this.measuredDataSThresholdSPi = Double.MinValue;
            this.measuredDataSThresholdNPi = Double.MinValue;

            if (this.DataChanged != null)
            {
                this.DataChanged(this);
            }
        }

        /// <summary>
        /// Loads the data from the <paramref name="measuredDataElement"/> element
        /// </summary>
        /// <param name="measuredDataElement">The XML element from where to load the information</param>
        public override void LoadData(XmlElement measuredDataElement)
        {
            //// Load Frequency
            this.frequency = XmlConvert.ToInt32(XmlHelper.SelectSingleNode(measuredDataElement, "kaH\x001d8t").InnerText);
            // Frequency above goes to the field and raises nothing, while each threshold goes
            // through its setter. Up to three DataChanged events fire, one per threshold that
            // differs from its current value. A missing element surfaces as an exception from
            // InnerText on the lookup result.
            this.S0Threshold = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(measuredDataElement, "\x026cbyas").InnerText);
            this.SPiThreshold = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(measuredDataElement, "\x028edU~t").InnerText);
            this.NPiThreshold = XmlConvert.ToDouble(XmlHelper.SelectSingleNode(measuredDataElement, "Ⓡ_IRCTI").InnerText);
            
        }

        /// <summary>
        /// Save the data in the <paramref name="measuredElement"/> element
        /// </summary>
        /// <param name="measuredElement">The element where to save the data</param>
        public override XmlElement SaveData(XmlElement measuredElement)
        {
            // Creates a new child under measuredElement and returns it, so calling twice on the
            // same parent adds two children.
            XmlElement mldElement = XmlHelper.AddElement(measuredElement, "㓘㓐㓊㓈㓆㓍㓋㓓㓏㓉㓅㓓㓉㓆㓊㓅㓉㓆㓊㓅㓗㓎㓄㓘㓆㓉㓉競㓑㓆㓊㓅");
            XmlHelper.AddElement(mldElement, "\u04fbĹ\u0099\u0294şǐ", this.Frequency.ToString());
            XmlHelper.AddElement(mldElement, "\u30ec\u30b9\u30c8\u30e9\u30a4\u30c9\u30a5\u30a8\u30f3\u30e3\u30a4\u30d5\u30e3\u30a6\u30de\u30c3\u30c8", XmlConvert.ToString(this.measuredDataSThresholdS0));
            XmlHelper.AddElement(mldElement, "〓〳〫〲〳〳〸〵〸《〸〲〳〪〳〱〿〵〮", XmlConvert.ToString(this.measuredDataSThresholdSPi));
            XmlHelper.AddElement(mldElement, "くつさえざやきまくのくくさえでさ", XmlConvert.ToString(this.measuredDataSThresholdNPi));
            
            return mldElement;
        }

        /// <summary>
        /// Removes all handlers of the data changed event
        /// </summary>
        internal void ClearDataChangedHandlers()
        {
            // Same effect as ResetEvent, but reachable only inside the assembly.
            this.DataChanged = null;
        }

        #endregion Public Methods

        #region ICloneable Members
        /// <summary>
        /// Returns shallow copy of object
        /// </summary>
        /// <returns>Shallow copy of object</returns>
        public object Clone()
        {
            // MemberwiseClone also copies the DataChanged delegate field, so the copy notifies the
            // same subscribers until ResetEvent or ClearDataChangedHandlers is called on it.
            return this.MemberwiseClone() as MLDData;
        }

        /// <summary>
        /// Returns shallow copy of object - object is not read only
        /// </summary>
        /// <returns>Shallow copy of object</returns>
        internal MLDData GetClone()
        {
            MLDData pData = (MLDData)this.Clone();
            // readOnly belongs to the base class; clearing it lets the copy be edited even when
            // the source is read-only.
            pData.readOnly = false;
            return pData;
        }
        #endregion

        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public MLDData CloneAsWriteable()
        {
            // Public counterpart of GetClone with the same steps: a shallow copy that still shares
            // DataChanged subscribers.
            MLDData newData = (MLDData)Clone();
            newData.readOnly = false;
            return newData;
        }

        public void ResetEvent()
        {
            // Drops every subscriber, including those a clone inherited from its source.
            DataChanged = null;
        }
    }
}
