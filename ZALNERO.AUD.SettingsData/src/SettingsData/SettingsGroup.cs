/*
 * Turns a settings group into XML and back by reflection over its public instance properties, so a
 * subclass only declares properties. GetSettingsAsXml adds an element named after the concrete
 * type, with one child per property: list values become Item children and other values become
 * invariant-culture text. LoadSettings finds that element under a parent node, and LoadValues then
 * restores each property that has a child element. Protocol calls both across its groups in the
 * same order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Xml;
using ZenveNo.XmlTools;

namespace ZALNERO.AUD.SettingsData
{
    /// <summary>
    /// A group of protocol settings written as one element with a child element per property.
    /// </summary>
    public abstract class SettingsGroup
    {
        public void GetSettingsAsXml(XmlElement parent)
        {
            XmlElement groupElement = XmlHelper.AddElement(parent, GetType().Name);
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // A null value leaves an empty element. On load, FromText gets empty text, which
                // comes back as "" for a string but throws for an int or an enum.
                object value = property.GetValue(this, null);
                XmlElement element = XmlHelper.AddElement(groupElement, property.Name);
                // Lists are checked before the null test, so an empty list still gets its element,
                // just with no Item children.
                if (value is IList)
                {
                    foreach (object item in (IList)value)
                    {
                        XmlHelper.AddElement(element, "Item", ToText(item));
                    }
                }
                else if (value != null)
                {
                    element.InnerText = ToText(value);
                }
            }
        }

        /// <summary>
        /// Reads the values of the group element below node; properties without an element keep
        /// their value.
        /// </summary>
        public void LoadSettings(XmlNode node)
        {
            XmlElement groupElement = XmlHelper.SelectSingleNode(node, GetType().Name);
            if (groupElement != null)
            {
                LoadValues(groupElement);
            }
        }

        protected void LoadValues(XmlNode groupElement)
        {
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                XmlElement element = XmlHelper.SelectSingleNode(groupElement, property.Name);
                if (element == null)
                {
                    continue;
                }
                Type type = property.PropertyType;
                // Only a List<T> property takes this branch. Its items are parsed one by one as
                // the item type; for example, a List<int> is rebuilt from Item texts 500, 1000 and
                // 2000.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    Type itemType = type.GetGenericArguments()[0];
                    // A fresh list replaces the property's value, so defaults such as
                    // ToneSettings' eleven-entry frequency lists are dropped, not merged.
                    IList list = (IList)Activator.CreateInstance(type);
                    foreach (XmlElement item in XmlHelper.SelectElements(element, "Item"))
                    {
                        list.Add(FromText(item.InnerText, itemType));
                    }
                    property.SetValue(this, list, null);
                }
                else
                {
                    property.SetValue(this, FromText(element.InnerText, type), null);
                }
            }
        }

        private static string ToText(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            if (type.IsEnum)
            {
                // This parses the name text that ToText wrote through Convert.ToString, such as
                // Five_dB. A stored name that the enum no longer has makes Enum.Parse throw.
                return Enum.Parse(type, text);
            }
            // Using the invariant culture here and in ToText keeps a double such as 5.5 written
            // with a dot on any machine culture.
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
