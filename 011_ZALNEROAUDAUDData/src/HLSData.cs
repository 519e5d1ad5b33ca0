/*
 * A test-data type with nothing to store: LoadData ignores its input, SaveData returns the element
 * unchanged, and reading TestType throws.
 */
using System;
using System.Xml;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    public class HLSData : TestData
    {
        public HLSData(bool ReadOnly) : base(ReadOnly)
        {
        }


        public override TestType TestType
        {
            get { throw new Exception("Unknown"); }
        }


        public override void LoadData(XmlElement measuredDataElement)
        {
        }

        public override System.Xml.XmlElement SaveData(XmlElement root)
        {
            return root;
        }
    }
}
