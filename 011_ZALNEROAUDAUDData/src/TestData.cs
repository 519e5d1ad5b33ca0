/*
 * Abstract base for one test's measured data. It holds a read-only flag fixed by the constructor
 * and a label position. Subclasses report their test type and may override XML loading and saving.
 */
using System.Globalization;
using System.Xml;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.GeneralSuiteAndModuleInterface;


namespace ZALNERO.AUD.AUDData
{
    public abstract class TestData
    {
        protected bool readOnly;

        protected XYPoint labelCoordinates;

        public abstract TestType TestType
        {
            get;
        }

        public TestData(bool ReadOnly)
        {
            // Both coordinates start at double.MinValue until a caller assigns LabelCoordinates.
            labelCoordinates = new XYPoint(double.MinValue, double.MinValue);
            readOnly = ReadOnly;
        }

        public XYPoint LabelCoordinates
        {
            get
            {
                return labelCoordinates;
            }

            set
            {
                labelCoordinates = value;
            }
        }

        public virtual bool ReadOnly
        {
            get
            {
                return this.readOnly;
            }
        }

        /// <summary>
        /// The base version reads nothing from the element.
        /// </summary>
        public virtual void LoadData(XmlElement measuredDataElement)
        {
            CultureInfo cultureInfo;

            cultureInfo = new CultureInfo("en-US");
        }

        /// <summary>
        /// The base version adds nothing and returns root itself.
        /// </summary>
        public virtual XmlElement SaveData(XmlElement root)
        {
            CultureInfo cultureInfo;

            cultureInfo = new CultureInfo("en-US");
            return root;
        }
    }
}
