/*
 * Turns a plugin XML description into a Blueprint. The constructor loads the XSD embedded in the
 * assembly and prepares schema-validating reader settings. Both Read overloads pass their input to
 * the base class's LoadXmlDocument and hand the resulting document to _LoadBlueprint.
 * _LoadBlueprint copies the optional root attributes onto the Blueprint and turns each direct
 * Dependency child into a Dependency through _ProcessDependency.
 */
using MelleVex.Data;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using MelleVex.Data.Plugin;

namespace MelleVex.Plugin.Common
{
    public class PluginReader : MelleVex.ID.IO.SchemaReader
    {
        public PluginReader()
        {
            // The resource name must match the embedded file's qualified name exactly, otherwise
            // GetManifestResourceStream returns null.
            Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelleVex.Plugin.Common.MelleVexPlugin.xsd");

            this._ReaderSettings = new XmlReaderSettings();
            this._ReaderSettings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);
            this._ReaderSettings.Schemas.Add(XmlSchema.Read(schemaStream, new ValidationEventHandler(this.settings_ValidationEventHandler)));
            // Without ValidationType.Schema, the schema added above would not be checked while
            // reading.
            this._ReaderSettings.ValidationType = ValidationType.Schema;
        }

        /// <summary>
        /// The body is empty, so validation events from schema parsing or reading take no action
        /// here.
        /// </summary>
        private void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
        }
        public Blueprint Read(string filePath)
        {
            XmlDocument xDoc = base.LoadXmlDocument(filePath);
            return this._LoadBlueprint(xDoc);
        }

        public Blueprint Read(MemoryStream ms)
        {
            XmlDocument xDoc = base.LoadXmlDocument(ms);
            return this._LoadBlueprint(xDoc);
        }

        private Blueprint _LoadBlueprint(XmlDocument xDoc)
        {
            Blueprint blueprint = new Blueprint();
            // Each root attribute is optional, and a missing one leaves the Blueprint's default
            // value in place.
            if (xDoc.DocumentElement.HasAttribute("Source"))
            {
                blueprint.Source = xDoc.DocumentElement.Attributes["Source"].Value;
            }
            if (xDoc.DocumentElement.HasAttribute("ScriptVisible"))
            {
                blueprint.ScriptVisible = (bool)TypeConvert.Parse(xDoc.DocumentElement.Attributes["ScriptVisible"].Value, typeof(bool));
            }
            if (xDoc.DocumentElement.HasAttribute("Name"))
            {
                blueprint.Name = xDoc.DocumentElement.Attributes["Name"].Value;
            }

            // Only direct children of the root are visited. Comments and other elements are
            // skipped because their Name differs, and a prefixed p:Dependency would not match.
            foreach (XmlNode child in xDoc.DocumentElement.ChildNodes)
            {
                if (child.Name == "Dependency")
                {
                    blueprint.Dependencies.Add(this._ProcessDependency(child));
                }
            }

            return blueprint;
        }

        private Dependency _ProcessDependency(XmlNode child)
        {
            Dependency dependency = new Dependency();
            
            // Source is required here: if it is absent, the indexer returns null and reading Value
            // throws.
            dependency.Source = child.Attributes["Source"].Value;

            return dependency;
        }
    }
}
