/*
 * Reads profile XML into a User. The constructor loads a schema from an embedded resource into
 * reader settings. Read loads the stream with the inherited LoadXmlDocument, and _Read turns each
 * child of the root element into a Persona.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using MelleVex.ID.IO;

namespace MelleVex.Profile.IO
{
    public class ProfileReader : SchemaReader
    {
        public ProfileReader()
        {
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("MelleVex.Profile.Design.profile.xsd");
            this._ReaderSettings = new XmlReaderSettings();
            // Schema parse problems are reported to the empty handler below, so they are ignored
            // instead of raised.
            this._ReaderSettings.Schemas.Add(XmlSchema.Read(stream, new ValidationEventHandler(settings_ValidationEventHandler)));
            this._ReaderSettings.ValidationType = ValidationType.Schema;
        }

        void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
        }

        public User Read(MemoryStream ms)
        {
            XmlDocument doc = this.LoadXmlDocument(ms);
            return this._Read(doc);
        }

        private User _Read(XmlDocument xDoc)
        {
            User user = new User();
            // Each child of the root becomes a persona, whatever its element name.
            foreach (XmlNode n in xDoc.DocumentElement.ChildNodes)
            {
                user.Personas.Add(this._BuildPersona(n));
            }
            return user;
        }

        private Persona _BuildPersona(XmlNode personaNode)
        {
            Persona persona = new Persona();
            // Each attribute is optional; when it is absent, the property stays null.
            if (personaNode.Attributes["Alias"] != null)
                persona.Alias = personaNode.Attributes["Alias"].Value;
            if (personaNode.Attributes["AvatarUri"] != null)
                persona.AvatarUri = personaNode.Attributes["AvatarUri"].Value;
            if (personaNode.Attributes["Email"] != null)
                persona.Email = personaNode.Attributes["Email"].Value;
            if (personaNode.Attributes["ProfileImageUri"] != null)
                persona.ProfileImageUri = personaNode.Attributes["ProfileImageUri"].Value;
            foreach (XmlNode childNode in personaNode.ChildNodes)
            {
                // An Account child needs Type and Username, and a Group child needs Name, or
                // reading the missing attribute's Value throws. Other child names are skipped, and
                // a group gets only its name.
                if (childNode.Name == "Account")
                    persona.SocialCollection.Add(childNode.Attributes["Type"].Value, childNode.Attributes["Username"].Value);
                else if (childNode.Name == "Group")
                    persona.Groups.Add(new Group() { Name = childNode.Attributes["Name"].Value});
            }
            return persona;
        }
    }
}
