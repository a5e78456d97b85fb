/*
 * Converts element trees to indented IMML text. Each element becomes an XML element named after
 * its class, and only its plain-valued, publicly settable, non-default properties are written, as
 * attributes. All the public Write overloads pass a callback to _Write, which owns the XmlWriter
 * and returns the text. Property lists come from GetValueProperties, which ImmlReader also uses,
 * so both sides agree on which attributes exist.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using SlimDX;
using Imml.Scene;
using MelleVex.Data;

namespace MelleVex.Imml.IO
{
    /// <summary>
    /// Writes elements as IMML: one XML element per IMML element, its tag the class name, its
    /// attributes the public settable values that TypeConvert knows and that are not defaults,
    /// children nested. A document is written as the IMML element carrying the document's values.
    /// </summary>
    public class ImmlWriter : IImmlWriter
    {
        /// <summary>
        /// The tag of a document's root element.
        /// </summary>
        public const string RootElementName = "IMML";

        /// <summary>
        /// Settable values that belong to the running element, not to its markup.
        /// </summary>
        static readonly List<string> _IgnoredProperties = new List<string> { "ID", "Context", "WorldPosition", "WorldRotation", "DownloadProgress", "Failed", "IsStarted", "IsPaused" };

        /// <summary>
        /// A document ignores the nesting flag because it already writes itself as the IMML root.
        /// Any other element of class C gives &lt;IMML&gt;&lt;C .../&gt;&lt;/IMML&gt; with the flag
        /// and a bare &lt;C .../&gt; without it.
        /// </summary>
        public string Write(ImmlElement element, bool autoNestUnderIMMLElement)
        {
            return _Write((writer) =>
            {
                if (element is IImmlDocument)
                {
                    _WriteElement(writer, element, false);
                    return;
                }
                if (autoNestUnderIMMLElement)
                    writer.WriteStartElement(RootElementName);
                _WriteElement(writer, element, false);
                if (autoNestUnderIMMLElement)
                    writer.WriteEndElement();
            });
        }

        /// <summary>
        /// For a document the root carries the document's own values; for a plain collection the
        /// wrapper, if any, is empty. With topLevelOnly each child's attributes are written but
        /// none of its descendants.
        /// </summary>
        public string Write(IImmlElementCollection collection, bool autoNestUnderIMMLElement, bool topLevelOnly)
        {
            return _Write((writer) =>
            {
                bool isDocument = collection is IImmlDocument;
                if (isDocument)
                {
                    writer.WriteStartElement(RootElementName);
                    _WriteValues(writer, collection as ImmlElement);
                }
                else if (autoNestUnderIMMLElement)
                {
                    writer.WriteStartElement(RootElementName);
                }

                foreach (ImmlElement child in collection.Elements)
                {
                    _WriteElement(writer, child, topLevelOnly);
                }

                // Closes whichever single root element was opened above.
                if (isDocument || autoNestUnderIMMLElement)
                    writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Writes the full depth under an IMML root and replaces any existing file at the path.
        /// </summary>
        public void Write(IImmlElementCollection collection, string path)
        {
            File.WriteAllText(path, Write(collection, true, false));
        }

        string _Write(Action<XmlWriter> write)
        {
            StringBuilder sb = new StringBuilder();
            // Fragment conformance lets an unwrapped collection produce several top-level
            // elements; no XML declaration is written.
            XmlWriterSettings settings = new XmlWriterSettings()
            {
                Indent = true,
                OmitXmlDeclaration = true,
                ConformanceLevel = ConformanceLevel.Fragment
            };
            // The builder is read only after the writer is disposed, so all buffered output is in
            // it.
            using (XmlWriter writer = XmlWriter.Create(sb, settings))
            {
                write(writer);
            }
            return sb.ToString();
        }

        void _WriteElement(XmlWriter writer, ImmlElement element, bool topLevelOnly)
        {
            // A document is tagged IMML, which is the name ImmlReader checks to create a document.
            writer.WriteStartElement(element is IImmlDocument ? RootElementName : element.GetType().Name);
            _WriteValues(writer, element);

            if (!topLevelOnly && element is ImmlElementCollection)
            {
                foreach (ImmlElement child in (element as ImmlElementCollection).Elements)
                {
                    _WriteElement(writer, child, false);
                }
            }
            writer.WriteEndElement();
        }

        void _WriteValues(XmlWriter writer, ImmlElement element)
        {
            foreach (PropertyInfo property in GetValueProperties(element.GetType()))
            {
                object value;
                try
                {
                    // A getter that throws only drops that attribute rather than failing the whole
                    // write.
                    value = property.GetValue(element, null);
                }
                catch
                {
                    continue;
                }

                // Null and empty strings are left out, so on reading the property keeps whatever
                // value the new element has.
                if (value == null || (value is string && (string)value == string.Empty))
                    continue;
                // Defaults, as judged by the factory, are left out to keep the markup short.
                if (ImmlElementFactory.IsDefaultValue(property.Name, value, element))
                    continue;

                writer.WriteAttributeString(property.Name, TypeConvert.Parse(value));
            }
        }

        /// <summary>
        /// The public readable and publicly settable values of a type that IMML text can hold; a
        /// property hidden by a derived one is taken once, from the most derived type.
        /// </summary>
        internal static List<PropertyInfo> GetValueProperties(Type type)
        {
            // Names are recorded even when the property is rejected, so a derived read-only
            // property named Name hides a settable base Name, and Name is then not written.
            List<PropertyInfo> properties = new List<PropertyInfo>();
            List<string> names = new List<string>();
            // Walks from the most derived type to the base, so the most derived declaration of
            // each name is the one kept.
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (PropertyInfo property in t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    if (names.Contains(property.Name))
                        continue;
                    names.Add(property.Name);

                    // Indexers are rejected, and so are properties without a public getter or a
                    // public setter, since GetSetMethod() with no argument only finds public
                    // setters.
                    if (property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null || property.GetSetMethod() == null)
                        continue;
                    // Runtime-only names and types that IsValueType does not accept are left out.
                    if (_IgnoredProperties.Contains(property.Name) || !IsValueType(property.PropertyType))
                        continue;
                    properties.Add(property);
                }
            }
            return properties;
        }

        internal static bool IsValueType(Type type)
        {
            // The full list of types the markup can hold; enums are accepted whatever their type.
            return type == typeof(string) || type == typeof(bool) || type == typeof(int) || type == typeof(float) ||
                type == typeof(double) || type == typeof(DateTime) || type == typeof(TimeSpan) || type.IsEnum ||
                type == typeof(Vector3) || type == typeof(RGB);
        }
    }
}
