/*
 * Reads and writes one XML file as an XDocument, parsing DTDs without resolving external
 * resources.
 */
using System;
using System.Xml;
using System.Xml.Linq;

namespace ZALNERO.ABControlPanel.Utilities
{
	class XDocumentFileAccess : IXDocumentFileAccess
	{
		private readonly string filename;

		public XDocumentFileAccess(string filename)
		{
			this.filename = filename;
		}

		public XDocument Load()
		{
			try
			{
				var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Parse, XmlResolver = null };
				using (var reader = XmlReader.Create(filename, settings))
					return XDocument.Load(reader);
			}
			catch (Exception)
			{
				return new XDocument();
			}
		}

		public void Save(XDocument document)
		{
			document.Save(filename);
		}
	}
}
