/*
 * Builds and reads XmlDocument trees. Documents made or loaded here have XmlResolver set to null.
 * Values are written as text by ToText and read back by ReadValue<T> under matching rules:
 * invariant culture, and XmlConvert for double and float. A text that fails to parse falls back to
 * a caller-supplied default. The element and attribute helpers find the owning document through
 * GetDocument, so they accept either a document or a node inside one. AutoGetElement walks a
 * slash-separated path and creates each missing step through AddStepElement, which copies any
 * attribute tests in the step onto the new element.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace ZenveNo.XmlTools
{
    /// <summary>
    /// Small helpers for building and reading XML documents: elements by name or path, values
    /// parsed invariantly, hex and base64 text.
    /// </summary>
    public static class XmlHelper
    {
        #region Documents

        public static XmlDocument CreateDocument(string rootName)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            // The declaration is appended before the root so that it is the first child, since XML
            // requires it to come before the document element.
            document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
            document.AppendChild(document.CreateElement(rootName));
            return document;
        }

        /// <summary>Creates a document whose root carries the document type and version.</summary>
        public static XmlDocument CreateDocument(string rootName, string type, string version)
        {
            XmlDocument document = CreateDocument(rootName);
            // The names come from XmlAttribute_Pieces, so a reader can get them back with
            // ReadValue(document.DocumentElement, "@type", ...).
            document.DocumentElement.SetAttribute(XmlAttribute_Pieces.TypeAttribute, type);
            document.DocumentElement.SetAttribute(XmlAttribute_Pieces.VersionAttribute, version);
            return document;
        }

        /// <summary>
        /// XmlResolver is nulled before Load, so references to external DTDs or entities are not
        /// fetched. The stream is read from its current position and is not disposed here.
        /// </summary>
        public static XmlDocument Load(Stream stream)
        {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(stream);
            return document;
        }

        public static XmlDocument Load(byte[] data)
        {
            return Load(new MemoryStream(data));
        }

        public static void Save(XmlDocument document, Stream stream)
        {
            document.Save(stream);
        }

        #endregion

        #region Elements

        public static XmlElement AddElement(this XmlNode parent, string name)
        {
            // GetDocument lets parent be the document itself, whose OwnerDocument is null. The
            // cast holds because AppendChild returns the node it appended.
            return (XmlElement)parent.AppendChild(GetDocument(parent).CreateElement(name));
        }

        public static XmlElement AddElement(this XmlNode parent, string name, string value)
        {
            XmlElement element = AddElement(parent, name);
            // Setting InnerText replaces any existing children with one text node and escapes
            // markup characters in value.
            element.InnerText = value;
            return element;
        }

        public static XmlElement AddElementFirst(XmlNode parent, string name)
        {
            // PrependChild puts the element before every existing child of parent, including text
            // nodes.
            return (XmlElement)parent.PrependChild(GetDocument(parent).CreateElement(name));
        }

        /// <summary>Adds the element after refChild, or first when refChild is null.</summary>
        public static XmlElement AddElementAfter(XmlNode parent, string name, XmlNode refChild)
        {
            // refChild must be a child of parent, otherwise InsertAfter throws ArgumentException.
            return (XmlElement)parent.InsertAfter(GetDocument(parent).CreateElement(name), refChild);
        }

        /// <summary>
        /// Returns the element at the path below parent, creating every missing step. A step may
        /// name attribute values (object[@type="x" and @name="y"]); a created element gets them.
        /// </summary>
        public static XmlElement AutoGetElement(XmlNode parent, string path)
        {
            // Each step is evaluated as XPath relative to the node reached so far. Empty segments
            // are dropped, so "a//b" and "/a/b" walk the same way as "a/b". For example,
            // "settings/object[@type="x"]/value" on an empty root creates settings, then object
            // with type="x", then value. A second call finds all three and creates nothing.
            XmlNode current = parent;
            foreach (string step in path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                XmlNode child = current.SelectSingleNode(step);
                if (child == null)
                    child = AddStepElement(current, step);
                current = child;
            }
            return (XmlElement)current;
        }

        private static XmlElement AddStepElement(XmlNode parent, string step)
        {
            // A step without '[' is a plain element name.
            int predicate = step.IndexOf('[');
            if (predicate < 0)
                return AddElement(parent, step);
            XmlElement element = AddElement(parent, step.Substring(0, predicate));
            // The text between the first '[' and the last ']' is the condition. For example,
            // object[@type="x" and @name="y"] gives @type="x" and @name="y", which is then split
            // on " and ".
            string condition = step.Substring(predicate + 1, step.LastIndexOf(']') - predicate - 1);
            foreach (string test in condition.Split(new[] { " and " }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = test.IndexOf('=');
                // The attribute name is the text before the first '=', trimmed and stripped of
                // '@'. The value is the text after it, trimmed and unquoted. For example, @type =
                // 'x' gives type and x.
                string name = test.Substring(0, equals).Trim().TrimStart('@');
                string value = test.Substring(equals + 1).Trim().Trim('"', '\'');
                element.SetAttribute(name, value);
            }
            return element;
        }

        public static XmlElement SelectSingleNode(XmlNode node, string xpath)
        {
            // Returns null both when nothing matches and when the match is not an element, such as
            // an attribute.
            return node.SelectSingleNode(xpath) as XmlElement;
        }

        public static XmlNodeList SelectNodes(XmlNode node, string xpath)
        {
            return node.SelectNodes(xpath);
        }

        public static IEnumerable<XmlElement> SelectElements(XmlNode node, string xpath)
        {
            // Because this is an iterator, SelectNodes runs only when enumeration starts.
            // Non-element matches are skipped.
            foreach (XmlNode child in node.SelectNodes(xpath))
            {
                XmlElement element = child as XmlElement;
                if (element != null)
                    yield return element;
            }
        }

        /// <summary>Removes the node from its parent; a null node is left alone.</summary>
        public static void Remove(XmlNode node)
        {
            // The parent check covers detached nodes and the document itself, neither of which has
            // a parent to remove it from.
            if (node != null && node.ParentNode != null)
                node.ParentNode.RemoveChild(node);
        }

        public static void WriteAttribute<T>(XmlNode node, string name, T value)
        {
            XmlAttribute attribute = GetDocument(node).CreateAttribute(name);
            // ToText writes the value invariantly, so 1.5 is stored as "1.5" whatever the current
            // culture. SetNamedItem replaces any existing attribute of the same name.
            attribute.Value = ToText(value);
            node.Attributes.SetNamedItem(attribute);
        }

        #endregion

        #region Values

        /// <summary>
        /// Reads the text of the node (element or attribute) at xpath as T; gives defaultValue
        /// when the node is missing or its text does not parse.
        /// </summary>
        public static T ReadValue<T>(XmlNode node, string xpath, T defaultValue)
        {
            // A null node is treated the same as a node whose xpath finds nothing.
            XmlNode valueNode = node == null ? null : node.SelectSingleNode(xpath);
            if (valueNode == null)
                return defaultValue;
            // For an attribute node, InnerText is the attribute's value.
            return ReadValue(valueNode.InnerText, defaultValue);
        }

        public static T ReadValue<T>(XmlNode node, T defaultValue)
        {
            if (node == null)
                return defaultValue;
            return ReadValue(node.InnerText, defaultValue);
        }

        public static T ReadValue<T>(string text, T defaultValue)
        {
            // Empty text is not caught here. It returns "" for string, while other types fail to
            // parse and fall to the catch blocks, returning defaultValue.
            if (text == null)
                return defaultValue;
            Type type = typeof(T);
            try
            {
                // Strings are returned untrimmed; every other type is parsed from trimmed text.
                if (type == typeof(string))
                    return (T)(object)text;
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text.Trim(), true);
                if (type == typeof(double))
                    return (T)(object)XmlConvert.ToDouble(text.Trim());
                if (type == typeof(float))
                    return (T)(object)XmlConvert.ToSingle(text.Trim());
                // bool.Parse takes "true" or "False" in any case, but "1" throws FormatException
                // and so yields defaultValue.
                if (type == typeof(bool))
                    return (T)(object)bool.Parse(text.Trim());
                // Other types go through Convert.ChangeType with the invariant culture. For
                // example, "42" for int gives 42, while "300" for byte throws OverflowException
                // and so yields defaultValue.
                return (T)Convert.ChangeType(text.Trim(), type, CultureInfo.InvariantCulture);
            }
            catch (FormatException)
            {
                return defaultValue;
            }
            catch (OverflowException)
            {
                return defaultValue;
            }
            catch (ArgumentException)
            {
                return defaultValue;
            }
        }

        #endregion

        #region Encodings

        /// <summary>Reads the hex text of the node into bytes.</summary>
        public static byte[] ToHexBinary(XmlNode node)
        {
            string text = node.InnerText.Trim();
            byte[] data = new byte[text.Length / 2];
            for (int i = 0; i < data.Length; i++)
                data[i] = byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return data;
        }

        /// <summary>Writes the bytes as hex text.</summary>
        public static string ToStringFromHexBinary(byte[] data)
        {
            // Writes two uppercase digits per byte, the form ToHexBinary reads back. For example,
            // { 10, 255 } gives "0AFF".
            StringBuilder text = new StringBuilder(data.Length * 2);
            foreach (byte b in data)
                text.Append(b.ToString("X2", CultureInfo.InvariantCulture));
            return text.ToString();
        }

        public static string Base64Encode(string text)
        {
            // Text is encoded as UTF-8 before base64, and a null text encodes as an empty string.
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        public static string Base64Decode(string text)
        {
            // This is the reverse of Base64Encode. Text that is not valid base64 makes
            // FromBase64String throw FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }

        #endregion

        private static XmlDocument GetDocument(XmlNode node)
        {
            // A document has a null OwnerDocument, so the node itself is used when it is one.
            return node as XmlDocument ?? node.OwnerDocument;
        }

        private static string ToText(object value)
        {
            // A null value becomes an empty attribute value.
            if (value == null)
                return "";
            // double and float must be tested before IFormattable, which they also implement, so
            // that they get the XmlConvert form ReadValue expects.
            if (value is double)
                return XmlConvert.ToString((double)value);
            if (value is float)
                return XmlConvert.ToString((float)value);
            if (value is IFormattable)
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            return value.ToString();
        }
    }
}
