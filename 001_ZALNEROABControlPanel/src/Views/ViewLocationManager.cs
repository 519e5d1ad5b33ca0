/*
 * Remembers window positions by form name and persists them as XML through an injected file access
 * object. Load fills the name-to-point map from the saved document. RegisterForm adds a centered
 * default for unknown names and hooks the form, and each later move updates the map, so Save
 * writes the latest positions. Load must run before RegisterForm for saved positions to take
 * precedence over the centered default.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using ZALNERO.ABControlPanel.Utilities;

namespace ZALNERO.ABControlPanel.Views
{
    class ViewLocationManager : IViewLocationManager
    {   
        private readonly IXDocumentFileAccess fileAccess;
        /// <summary>
        /// Computed once, at construction, from the primary screen's full bounds.
        /// </summary>
        private readonly Point centerScreen = new Point(Screen.PrimaryScreen.Bounds.Width / 2, Screen.PrimaryScreen.Bounds.Height / 2);
        private readonly Dictionary<string, Point> locations = new Dictionary<string, Point>();

        public ViewLocationManager(IXDocumentFileAccess fileAccess)
        {
            this.fileAccess = fileAccess;
        }

        #region IViewLocationManager Implementation

        public void RegisterForm(Form form)
        {
            if (!locations.ContainsKey(form.Name))
            {
                // On a 1920x1080 screen, a 400x300 form gets (960-200, 540-150) = (760, 390).
                var x = centerScreen.X - (form.Width / 2);
                var y = centerScreen.Y - (form.Height / 2);
                locations.Add(form.Name, new Point(x, y));
            }

            // The lookup runs when the form loads, not now, so it uses whatever position is stored
            // by then.
            form.Load += (sender, args) => ((Form) sender).Location = locations[form.Name];
            form.LocationChanged += FormOnLocationChanged;
        }

        public void Load()
        {
            XDocument doc = fileAccess.Load();
            if (doc.Root != null)
            {
                foreach (var xElement in doc.Root.Elements())
                {
                    try
                    {
                        var sa = xElement.Name.LocalName;
                        // Each child element's name is a form name; an element lacking X or Y
                        // throws NullReferenceException and is skipped.
                        var x = int.Parse(xElement.Element("X").Value);
                        var y = int.Parse(xElement.Element("Y").Value);
                        locations.Add(sa, new Point(x, y));
                    }
                    catch (NullReferenceException)
                    {
                    }
                   
                }
            }
        }

        public void Save()
        {
            var save = new XElement("ViewLocations");
            foreach (var location in locations)
            {
                save.Add(new XElement(location.Key,
                    new XElement("X", location.Value.X),
                    new XElement("Y", location.Value.Y)));
            }
            var doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), save);
            fileAccess.Save(doc);
           
        }
        #endregion

        private void FormOnLocationChanged(object sender, EventArgs eventArgs)
        {
            var senderForm = sender as Form;
            // Moves of forms whose names are not in the map are ignored, so Save only ever writes
            // names that were loaded or registered.
            if (senderForm != null && locations.ContainsKey(senderForm.Name))
            {
                locations[senderForm.Name] = senderForm.Location;
            }  
        }
    }
}
