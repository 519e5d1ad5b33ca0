/*
 * Keeps one XML document for the Hoertech Oldenburger test and round-trips it through the
 * measurement XML. SaveData wraps the document's text in CDATA inside WAVDocuments/Document, so
 * its markup is stored as text and not merged into the host tree. LoadData finds a Document
 * descendant and parses that text back into an XElement.
 */
using ZenveNo.GeneralSuiteAndModuleInterface;
using ZenveNo.AudiogramSuiteAndModuleInterface;
using ZenveNo.XmlTools;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;

namespace ZALNERO.AUD.AUDData
{
    public class HoertechOldenburgerData : TestData
    {
        private XElement _blob;

        public XElement Blob
        {
            get { return _blob; }
            set { _blob = value; }
        }

        public HoertechOldenburgerData(bool readOnly)
            : base(readOnly)
        {
        }

        public override TestType TestType
        {
            get { return TestType.HoertechOldenburger; }
        }

        public override System.Xml.XmlElement SaveData(XmlElement root)
        {
            // With no blob nothing is written, and a later LoadData on that XML finds no Document
            // and sets Blob to null.
            if (Blob != null) {
                XmlElement blobElement=XmlHelper.AddElement(XmlHelper.AddElement(root,"WAVDocuments"),"Document");
                var textElement = new XCData(Blob.ToString());
                blobElement.InnerXml=textElement.ToString();
            }
            return root;
        }

        public override void LoadData(XmlElement root)
        {
            var blobElement=XmlHelper.SelectSingleNode(root, ".//Document");
            Blob = blobElement != null ? XElement.Parse(blobElement.InnerText) : null;
        }
     
    }
}
