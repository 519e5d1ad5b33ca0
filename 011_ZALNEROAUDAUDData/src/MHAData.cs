/*
 * A test-data type with no measurement of its own: LoadData leaves the object as it was, SaveData
 * hands back the given element untouched, and asking for TestType throws an exception.
 */
using System;
using System.Xml;
using ZenveNo.AudiogramSuiteAndModuleInterface;

namespace ZALNERO.AUD.AUDData
{
    public class MHAData : TestData
    {
        public MHAData(bool ReadOnly)
            : base(ReadOnly)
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
