/*
 * Contract that loads and saves a LINQ to XML XDocument with no parameters.
 */
using System.Xml.Linq;

namespace ZALNERO.ABControlPanel.Utilities
{
    internal interface IXDocumentFileAccess
    {
        XDocument Load();
        void Save(XDocument document);
    }
}
