/*
 * Loads an XML file only after it validates against a schema file, otherwise throwing
 * InvalidDataException with the first error, and saves documents to that same file.
 */
using System.IO;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.ABControlPanel.Utilities
{
	class ValidatingXmlDocumentFileAccess : IXmlDocumentFileAccess
	{
		private readonly string filename;
		private readonly string schemaFilename;

		public ValidatingXmlDocumentFileAccess(string filename, string schemaFilename)
		{
			this.filename = filename;
			this.schemaFilename = schemaFilename;
		}

		public XmlDocument Load()
		{
			var validator = new XmlValidator(filename, schemaFilename);

			if (!validator.Validate())
				throw new InvalidDataException("Error validating " + filename + " : " + validator.GetErrors()[0]);

			var xml = new XmlDocument();
			// With no resolver, external references in the file are not fetched while loading.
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
