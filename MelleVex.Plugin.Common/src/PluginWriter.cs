/*
 * Serializes a Blueprint to a plugin XML file in the layout PluginReader reads back. Write builds
 * a new document whose root is a Plugin element in PLUGIN_NAMESPACE. _WriteAttributes then adds
 * Name, Source and ScriptVisible in that order, and _WriteDependencies appends one Dependency
 * element per usable entry before the file is saved. _CreateAttribute returns null for a null
 * value and _AppendAttribute drops null attributes, so null properties are left out rather than
 * written empty.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Reflection;
using MelleVex.Data;
using MelleVex.Data.Plugin;
namespace MelleVex.Plugin.Common
{
    public class PluginWriter
    {
        private XmlSchema _Schema;
        private readonly string PLUGIN_NAMESPACE = "http://schemas.mellevex.com/2007/plugin/";
        public PluginWriter()
        {
            Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelleVex.Plugin.Common.MelleVexPlugin.xsd");
            // With a null handler, XmlSchema.Read throws on schema errors instead of reporting
            // them.
            this._Schema = XmlSchema.Read(schemaStream, null);
        }

        public void Write(string path, Blueprint blueprint)
        {
            XmlDocument xDoc = new XmlDocument ();
            // This only attaches the schema: nothing here calls Validate, so the saved output is
            // not checked against it.
            xDoc.Schemas.Add(this._Schema);
            xDoc.AppendChild(xDoc.CreateNode(XmlNodeType.Element, "Plugin", PLUGIN_NAMESPACE));

            this._WriteAttributes(xDoc, blueprint);
            this._WriteDependencies(xDoc, blueprint.Dependencies);

            // Save overwrites any existing file at path.
            xDoc.Save(path);
        }

        private void _WriteDependencies(XmlDocument xDoc, List<Dependency> list)
        {
            if (list == null || list.Count == 0)
                return;
            foreach (Dependency dependency in list)
            {
                // Entries with a null or empty Source are skipped, which keeps every written
                // Dependency readable by the reader, since it requires Source.
                if (String.IsNullOrEmpty(dependency.Source))
                    continue;
                // Created with no namespace, unlike the root; the reader still matches it because
                // it compares the unprefixed Name.
                XmlElement element = xDoc.CreateElement("Dependency");
                element.Attributes.Append(this._CreateAttribute(xDoc, "Source", dependency.Source));
                xDoc.DocumentElement.AppendChild(element);
            }
        }

        private void _WriteAttributes(XmlDocument xDoc, Blueprint blueprint)
        {  
                  
            this._AppendAttribute(xDoc.DocumentElement, this._CreateAttribute(xDoc, "Name", blueprint.Name));
            this._AppendAttribute(xDoc.DocumentElement, this._CreateAttribute(xDoc, "Source", blueprint.Source));
            
            // ScriptVisible is passed as object, so it is left out only if it boxes to null.
            this._AppendAttribute(xDoc.DocumentElement, this._CreateAttribute(xDoc, "ScriptVisible", blueprint.ScriptVisible));
        }

        private void _AppendAttribute(XmlElement element, XmlAttribute attribute)
        {
            if (attribute != null)
                element.Attributes.Append(attribute);
        }

        private XmlAttribute _CreateAttribute(XmlDocument xDoc, string key, object value)
        {
            if (value == null)
                return null;
            XmlAttribute attribute = xDoc.CreateAttribute(key);
            attribute.Value = TypeConvert.Parse(value);
            return attribute;
        }
    }
}
