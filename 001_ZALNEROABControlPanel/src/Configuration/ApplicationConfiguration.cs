/*
 * Stores which instrument the application targets and persists that choice as XML through the
 * injected file access. The constructor sets a default. Load reads the Instrument element and
 * keeps that default if the element is missing or its text does not parse. After the parse
 * attempt, Load calls Save, so the file is rewritten with the value now held.
 */
using System;
using System.Xml.Linq;
using ZALNERO.ABControlPanel.Hardware;
using ZALNERO.ABControlPanel.Utilities;

namespace ZALNERO.ABControlPanel.Configuration
{
    internal class ApplicationConfiguration
    {
        private readonly IXDocumentFileAccess fileAccess;

        public ApplicationConfiguration(IXDocumentFileAccess fileAccess)
        {
            this.fileAccess = fileAccess;

            Instrument = Instrument.Magnum;
        }

        public Instrument Instrument { get; private set; }

        public void Load()
        {
            var document = fileAccess.Load();

            try
            {
                var instrument = document.Root.Element("Instrument").Value;
                // Enum.Parse without ignoreCase is case-sensitive. A name that differs only in
                // letter case throws ArgumentException, so the current value stays.
                Instrument = (Instrument)Enum.Parse(typeof(Instrument), instrument);
            }
            catch (NullReferenceException)
            {
            }
            catch (ArgumentNullException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (OverflowException)
            {
            }

            Save();
        }

        public void Save()
        {
            var root = new XElement("ApplicationConfiguration");
            root.Add(new XElement("Instrument", Instrument));

            var document = new XDocument(
                new XDeclaration("1.0", "utf-8", "yes"),
                root);

            fileAccess.Save(document);
        }
        
    }
}
