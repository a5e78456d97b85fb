/*
 * Parses profile XML into Profile objects, validating it against a schema embedded in the
 * assembly. The constructor loads that schema into the inherited reader settings, so every later
 * load through SchemaReader.LoadXmlDocument is checked against it. Both Read overloads end in
 * _Read, which walks the root element's children and hands each one to _BuildProfile. That method
 * copies optional attributes, then collects Account children into a type-to-username map and Group
 * children into a list of names. A document that fails validation throws while loading, before any
 * Profile is built.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace MelleVex.ID.IO
{
    public class ProfileReader : SchemaReader
    {
        #region Initialization

        public ProfileReader()
        {
            // The resource name must match the embedded schema's manifest name exactly, including
            // the default namespace prefix.
            var xsdStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelleVex.ID.profile.xsd");
            _ReaderSettings = new XmlReaderSettings();
            _ReaderSettings.Schemas.Add(XmlSchema.Read(xsdStream, settings_ValidationEventHandler));
            // No ValidationEventHandler is attached to these settings, so a validation error
            // surfaces as an XmlSchemaValidationException thrown from XmlDocument.Load.
            _ReaderSettings.ValidationType = ValidationType.Schema;            
        }

        /// <summary>
        /// Only receives events raised while the schema itself is being read in the constructor,
        /// not while documents are validated.
        /// </summary>
        void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            return;
        }
        #endregion

        #region Methods

        public List<Profile> Read(byte[] bytes)
        {
            var xDoc = LoadXmlDocument(bytes);
            return _Read(xDoc);
        }

        public List<Profile> Read(string xml)
        {
            // The string is re-encoded as UTF-8 so it can share the byte-array loading path used
            // by the other overload.
            var bytes = Encoding.UTF8.GetBytes(xml);
            var xDoc = LoadXmlDocument(bytes);
            return _Read(xDoc);
        }

        /// <summary>
        /// Produces one Profile per child node of the root element, in document order, so the
        /// result's order matches the XML.
        /// </summary>
        List<Profile> _Read(XmlDocument xDoc)
        {
            var results = new List<Profile>();
            foreach(XmlNode node in xDoc.DocumentElement.ChildNodes)
            {
                results.Add(_BuildProfile(node));
            } 
            return results;
        }
        Profile _BuildProfile(XmlNode profileNode)
        {
            #region Attributes
            // Attributes that are absent leave these as empty strings rather than null, so callers
            // never see null for them.
            var alias = string.Empty;
            var profileImageUri = string.Empty;
            var avatarUri = string.Empty;
            var email = string.Empty;

            if (profileNode.Attributes["Alias"] != null)
            {
                alias = profileNode.Attributes["Alias"].Value;
            }

            if (profileNode.Attributes["AvatarUri"] != null)
            {
                avatarUri = profileNode.Attributes["AvatarUri"].Value;
            }

            if (profileNode.Attributes["Email"] != null)
            {
                email = profileNode.Attributes["Email"].Value;
            }

            if (profileNode.Attributes["ProfileImageUri"] != null)
            {
                profileImageUri = profileNode.Attributes["ProfileImageUri"].Value;
            }
            #endregion

            var socialCollection = new Dictionary<string, string>();
            var groups = new List<string>();

            foreach (XmlNode childNode in profileNode.ChildNodes)
            {
                

                if (childNode.Name == "Account")
                {
                    // Dictionary.Add throws ArgumentException if two Account elements share the
                    // same Type, so each account type may appear only once per profile.
                    socialCollection.Add(childNode.Attributes["Type"].Value, childNode.Attributes["Username"].Value); 
                }
                else if (childNode.Name == "Group")
                {
                    // Group names are kept as plain strings in document order; duplicates are kept
                    // as-is.
                    groups.Add(childNode.Attributes["Name"].Value);
                }
            }           

            // Email is not a constructor parameter, so it is assigned through the object
            // initializer immediately after construction.
            return new Profile(alias, profileImageUri, avatarUri, groups, socialCollection) { Email = email };
        }


        #endregion
    }
}
