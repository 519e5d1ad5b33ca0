/*
 * Checks that a document assembled with XmlHelper survives a save to a stream and a reload. It
 * reads back text, an attribute, a number, hex bytes, and a default for an absent path.
 */
using System.IO;
using System.Xml;
using Xunit;
using ZenveNo.XmlTools;

namespace Tests.Tools
{
    public class XmlHelperTests
    {
        /// <summary>Builds a settings document as 001 ProtocolModel and 015 CalibrationManager do and reads it back.</summary>
        [Fact]
        public void DocumentBuiltWithHelperReadsBackAfterSaveAndLoad()
        {
            XmlDocument document = XmlHelper.CreateDocument("AUDSettings", "AUDSettings.xsd", "2");
            XmlElement settings = XmlHelper.AddElement(document.DocumentElement, "Protocol");
            XmlHelper.AddElement(settings, "ProtocolName", "AuditBase").SetAttribute("guid", "g1");
            // The test relies on AutoGetElement adding Levels and Level under the existing
            // Protocol element. The assertion on Protocol/Levels then expects exactly one Levels
            // element.
            XmlHelper.AutoGetElement(document.DocumentElement, "Protocol/Levels/Level").InnerText = XmlConvert.ToString(12.5);
            XmlHelper.AutoGetElement(document.DocumentElement, "Protocol/Curve").InnerText = XmlHelper.ToStringFromHexBinary(new byte[] { 0x01, 0xAB });

            MemoryStream stream = new MemoryStream();
            XmlHelper.Save(document, stream);
            // Rewinding lets Load read from the start of what Save wrote.
            stream.Position = 0;
            XmlElement root = XmlHelper.Load(stream).DocumentElement;

            Assert.Equal("AuditBase", XmlHelper.SelectSingleNode(root, "Protocol/ProtocolName").InnerText);
            Assert.Equal("g1", XmlHelper.ReadValue(root, "Protocol/ProtocolName/@guid", ""));
            Assert.Equal(12.5, XmlHelper.ReadValue(root, "Protocol/Levels/Level", double.NaN));
            // No Missing element exists, so ReadValue returns the supplied default 7.
            Assert.Equal(7, XmlHelper.ReadValue(root, "Protocol/Missing", 7));
            Assert.Single(XmlHelper.SelectNodes(root, "Protocol/Levels"));
            Assert.Equal(new byte[] { 0x01, 0xAB }, XmlHelper.ToHexBinary(XmlHelper.SelectSingleNode(root, "Protocol/Curve")));
        }
    }
}
