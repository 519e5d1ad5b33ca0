/*
 * The same load and save contract for XmlDocument; ProtocolModel uses it for its file.
 */
using System.Xml;

namespace ZALNERO.ABControlPanel.Utilities
{
    internal interface IXmlDocumentFileAccess
    {
        XmlDocument Load();
        void Save(XmlDocument xmlDocument);
    }
}
