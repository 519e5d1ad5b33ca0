using System;
using System.Linq;
using System.Xml;
using System.Globalization;
using ZenveNo.XmlTools;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    /// <summary>
    /// Sisi measured parameters
    /// </summary>
    public class SisiData : TestData, ICloneable
    {
        #region private fields
        private EarSide earSide;
        private int frequency;
        private int result;
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ReadOnly">true for opening a test in read-only manner, e.g. review test</param>
        public SisiData(bool ReadOnly) : base(ReadOnly)
        {
            // Stays NA until it is set or loaded. Frequency and Result start at 0.
            earSide = EarSide.Undefined;
        }

        #region public propeties
        public EarSide EarSide
        {
            get { return earSide; }
            set { earSide = value; }
        }

        public int Frequency
        {
            get { return frequency; }
            set { frequency = value; }
        }

        public int Result
        {
            get { return result; }
            set { result = value; }
        }
        #endregion

        #region implemented functions from TestData

        /// <summary>
        /// Copy from the xml node the informations about the acquired data converted in a "user readable" format
        /// </summary>
        /// <param name="measuredDataElement">Xml node about measured data</param>
        public override void LoadData(XmlElement measuredDataElement)
        {
            // The three element names read here must match those written in SaveData. Enum.Parse
            // accepts only a defined EarSide name or number and throws otherwise, and Int32.Parse
            // throws on text that isn't an integer.
            this.EarSide = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(measuredDataElement, "EarSide").InnerText);
            this.Frequency = Int32.Parse(XmlHelper.SelectSingleNode(measuredDataElement, "Frequency").InnerText);
            this.Result = Int32.Parse(XmlHelper.SelectSingleNode(measuredDataElement, "Result").InnerText);
        }

        /// <summary>
        /// Append to the received xml node the informations about the acquired data translating in English and in the moment of acquisition
        /// </summary>
        /// <param name="measuredElement">Reference in which add the new node with new informations</param>
        /// <returns>Xml element with root node and new node of acquired data attached</returns>
        public override XmlElement SaveData(XmlElement measuredElement)
        {
            CultureInfo ci = new CultureInfo("en-US");

            XmlElement thresholdElement = XmlHelper.AddElement(measuredElement, "SisiData");

            {
                XmlHelper.AddElement(thresholdElement, "EarSide", this.EarSide.ToString());
            }

            {
                XmlHelper.AddElement(thresholdElement, "Frequency", this.Frequency.ToString());
            }

            {
                // here i save a custom TestState! This is not the _real_ test state. I save here the outcome result
                // obtained from the previous measured threshold not the execution status of the test
                XmlHelper.AddElement(thresholdElement, "Result", Result.ToString());
            }

            // Returns the parent element passed in, not the new SisiData child.
            return measuredElement;
        }
        #endregion

        #region override TestData

        /// <summary>
        /// Identification the testType
        /// </summary>
        public override TestType TestType
        {
            get { return TestType.SISI; }
        }

        #endregion

        #region ICloneable member
        /// <summary>
        /// Clone the partition to create a readonly and backup partition
        /// </summary>
        /// <returns>target partition</returns>
        public object Clone()
        {
            // This is a shallow copy. The fields declared in this class are all value types, so
            // the clone never shares them with the original.
            return this.MemberwiseClone() as SisiData;
        }

        /// <summary>
        /// Clone this object and return a new partition in writable state
        /// </summary>
        /// <returns>target partition in writable state</returns>
        internal SisiData CloneForEdit()
        {
            SisiData writablePartition = (SisiData)this.Clone();
            // The memberwise copy carries over the source's readOnly flag, so it is cleared here
            // to make only the copy editable while the original stays read-only.
            writablePartition.readOnly = false;
            return writablePartition;
        }
        #endregion

        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public SisiData CloneAsWriteable()
        {
            SisiData newData = (SisiData)Clone();
            newData.readOnly = false;
            return newData;
        }
    }
}
