/*
 * Loads and saves one XML file as an XmlDocument without a resolver, so external resources are not
 * fetched and load errors reach the caller.
 */
using System.Xml;

namespace ZALNERO.ABControlPanel.Utilities
{
	class XmlDocumentFileAccess : IXmlDocumentFileAccess
	{
		private readonly string filename;

		public XmlDocumentFileAccess(string filename)
		{
			this.filename = filename;
		}

		public XmlDocument Load()
		{
			var xml = new XmlDocument();
			xml.XmlResolver = null;
			xml.Load(filename);

			return xml;
		}

		public void Save(XmlDocument xmlDocument)
		{
			xmlDocument.Save(filename);
		}
	}
}
