using System;
using System.Collections.Generic;
using System.Linq;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using System.Xml;
using ZenveNo.XmlTools;
using System.Globalization;
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZALNERO.AUD.AUDCommon;

namespace ZALNERO.AUD.AUDData
{
    public delegate void WeberDataChangedDelegate(object source, WeberDataChangeType changeType, WeberPoint weberPoint);

    /// <summary>
    /// data holder for weber test
    /// </summary>
    public class WeberData : TestData, System.ICloneable
    {
        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="readOnly">Flag to indicate whether the object is in readOnly (loaded from session) or writable state (loaded from run time)</param>
        public WeberData(bool readOnly)
            : base(readOnly)
        {
            this.earside = EarSide.Both;
            this.weberData = new List<WeberPoint>();
        }

        public override TestType TestType
        {
            get
            {
                return TestType.Weber;
            }
        }

        /// <summary>
        /// Exposes the stored list itself, not a copy. Changing the data while a caller enumerates
        /// it makes the enumeration throw.
        /// </summary>
        public IEnumerable<WeberPoint> Curve
        {
            get
            {
                return weberData;
            }
        }

        public WeberPoint FindThreshold(int frequency)
        {
            // Exact integer match. Returns the first point at that frequency, or null if there is
            // none.
            return weberData.FirstOrDefault(n => n.Frequency == frequency);
        }

        public void AddThreshold(WeberPoint threshold)
        {
            // An existing point at the same frequency is updated in place, so the passed object is
            // not stored. The event still carries the passed object.
            WeberPoint thresholdToEdit = FindThreshold(threshold.Frequency);
            if (thresholdToEdit != null)
            {
                thresholdToEdit.Intensity = threshold.Intensity;
                thresholdToEdit.Status = threshold.Status;
                thresholdToEdit.Input = threshold.Input;
                thresholdToEdit.Frequency = threshold.Frequency;
            }
            else
            {
                this.weberData.Add(threshold);
                // The list is kept ordered by WeberPoint's default comparison only when a new
                // point is added.
                this.weberData.Sort();
            }

            if (this.WeberDataChanged != null)
                this.WeberDataChanged(this, WeberDataChangeType.Changed, threshold);
        }

        public bool RemoveThreshold(int frequency)
        {
            WeberPoint thresholdToEdit = FindThreshold(frequency);
            if (thresholdToEdit != null)
            {
                this.weberData.Remove(thresholdToEdit);
                // Fires only when a point was actually removed, and passes the removed instance.
                if (this.WeberDataChanged != null)
                    this.WeberDataChanged(this, WeberDataChangeType.Removed, thresholdToEdit);
            }
            return (thresholdToEdit != null);
        }

        /// <summary>
        /// loads test data from the xmlnode supplied
        /// </summary>
        /// <param name="root"></param>
        public override void LoadData(XmlElement root)
        {
            // A fixed culture keeps decimal separators the same as SaveData writes them, whatever
            // the machine's culture.
            CultureInfo cu = new CultureInfo(AUDCST.EnglishLangauge);
            this.Earside = (EarSide)Enum.Parse(typeof(EarSide), XmlHelper.SelectSingleNode(root, AUDCST.EarSide).InnerText);

            XmlNodeList nodelst = XmlHelper.SelectNodes(root, AUDCST.Threshold);
            for (int i = 0; i < nodelst.Count; i++)
            {
                WeberPoint weberPoint = new WeberPoint();
                // The value is parsed as double and then truncated, so "1000.7" becomes 1000.
                weberPoint.Frequency = (int)double.Parse(XmlHelper.SelectSingleNode((XmlElement)nodelst[i], GeneralCST.Amplitude).InnerText, cu);
                weberPoint.Intensity = double.Parse(XmlHelper.SelectSingleNode((XmlElement)nodelst[i], GeneralCST.Intensity).InnerText, cu);
                weberPoint.Status = (ThresholdStatus)Enum.Parse(typeof(ThresholdStatus), XmlHelper.SelectSingleNode((XmlElement)nodelst[i], AUDCST.ThresholdStatus).InnerText);
                if (XmlHelper.SelectSingleNode((XmlElement)nodelst[i], GeneralCST.InputType) != null)
                    weberPoint.Input = (InputTypes)Enum.Parse(typeof(InputTypes), XmlHelper.SelectSingleNode((XmlElement)nodelst[i], GeneralCST.InputType).InnerText);
                else weberPoint.Input = InputTypes.HeadPhones;
                // Points are appended to what the list already holds, in document order, without
                // sorting and without raising WeberDataChanged.
                this.weberData.Add(weberPoint);
            }
        }

        public EarSide Earside
        {
            get
            {
                return earside;
            }

            set
            {
                earside = value;
            }
        }

        /// <summary>
        /// converts test data to an xml representation and append it to the supplied element
        /// </summary>
        /// <param name="measuredElement"></param>
        /// <returns>xml representation of test data</returns>
        public override XmlElement SaveData(XmlElement measuredElement)
        {
            CultureInfo cu = new CultureInfo(AUDCST.EnglishLangauge);
            XmlElement weberElement = XmlHelper.AddElement(measuredElement, AUDCST.Weber);
            XmlHelper.AddElement(weberElement, AUDCST.EarSide, Earside.ToString());
            foreach (WeberPoint index in this.weberData)
            {
                XmlElement thresholdElement = XmlHelper.AddElement(weberElement, AUDCST.Threshold);
                XmlHelper.AddElement(thresholdElement, AUDCST.Amplitude, index.Frequency.ToString(cu));
                XmlHelper.AddElement(thresholdElement, AUDCST.Intensity, index.Intensity.ToString(cu));
                XmlHelper.AddElement(thresholdElement, AUDCST.ThresholdStatus, index.Status.ToString());
                XmlHelper.AddElement(thresholdElement, AUDCST.InputType, index.Input.ToString());
            }

            // Returns the parent element passed in, not the new Weber element.
            return measuredElement;
        }

        public object Clone()
        {
            // MemberwiseClone also copies the event's delegate field, so the clone notifies the
            // same subscribers until ResetWeberDataChanged is called. The point list is replaced
            // with cloned points so that edits to the copy leave the source untouched.
            WeberData newWeberData = this.MemberwiseClone() as WeberData;
            newWeberData.readOnly = false;
            newWeberData.weberData = new List<WeberPoint>();
            foreach (WeberPoint index in this.weberData)
            {
                newWeberData.weberData.Add((WeberPoint)index.Clone());
            }
            return newWeberData;
        }

        internal WeberData ReadWriteClone()
        {
            WeberData newWeberData = (WeberData)this.Clone();
            newWeberData.readOnly = false;
            return newWeberData;
        }

        /// <summary>
        /// Event triggered when weber data is modified. Source for this triggger is the current WeberData instance
        /// </summary>
        public event WeberDataChangedDelegate WeberDataChanged;

        /// <summary>
        /// clears the subscription list. Previously subscribed objects will no longer be notified about this instances changes
        /// </summary>
        internal void ResetWeberDataChanged()
        {
            // Removes every handler at once, including ones shared with the instance this object
            // was cloned from.
            this.WeberDataChanged = null;
        }

        /// <summary>
        /// Ear side of the weber test
        /// </summary>
        private EarSide earside;

        /// <summary>
        /// collection of weber points that define weber curve
        /// </summary>
        private List<WeberPoint> weberData;

        /// <summary>
        /// A copy that can be edited, whatever this instance's read-only state.
        /// </summary>
        public WeberData CloneAsWriteable()
        {
            WeberData newData = (WeberData)Clone();
            newData.readOnly = false;
            return newData;
        }

        public void ClearEventHandlers()
        {
            WeberDataChanged = null;
        }
    }
}
