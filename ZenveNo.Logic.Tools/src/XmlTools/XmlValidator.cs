/*
 * Checks one XML file against one XSD schema file. Validate loads the schema, reads the whole file
 * through a validating reader, and gathers every schema message plus any parse error into one
 * list, which GetErrors copies out. Each Validate call clears the list first, so the results cover
 * only the latest run.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace ZenveNo.XmlTools
{
    /// <summary>Validates an XML file against an XSD schema file and collects the messages.</summary>
    public class XmlValidator
    {
        private readonly string filename;
        private readonly string schemaFilename;
        private readonly List<string> errors = new List<string>();

        public XmlValidator(string filename, string schemaFilename)
        {
            this.filename = filename;
            this.schemaFilename = schemaFilename;
        }

        public bool Validate()
        {
            errors.Clear();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.XmlResolver = null;
            settings.ValidationType = ValidationType.Schema;
            // The null namespace makes the schema's own targetNamespace apply. A schema that fails
            // to load throws here, outside the try block.
            settings.Schemas.Add(null, schemaFilename);
            settings.ValidationEventHandler += delegate(object sender, ValidationEventArgs e) { errors.Add(e.Message); };
            try
            {
                using (XmlReader reader = XmlReader.Create(filename, settings))
                {
                    // Reading to the end is what drives validation. Because a handler is attached,
                    // schema errors are recorded rather than thrown, so reading continues and
                    // collects them all.
                    while (reader.Read())
                    {
                    }
                }
            }
            catch (XmlException e)
            {
                errors.Add(e.Message);
            }
            return errors.Count == 0;
        }

        public string[] GetErrors()
        {
            return errors.ToArray();
        }
    }
}
