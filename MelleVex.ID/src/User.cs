/*
 * Represents an account and its profiles, and serializes a new account into a namespaced
 * CreateUser XML request. One constructor holds a known account's profile list, email and
 * username; the other holds sign-up details (password and names) and no profile list. ToXML writes
 * the account fields, then the current profile as a Persona element, all in the same XML
 * namespace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace MelleVex.ID
{
    public class User
    {
        #region Fields

        List<Profile> _Profiles;
        /// <summary>
        /// Every element ToXML creates uses this namespace, including nested Persona children.
        /// </summary>
        readonly string XML_NAMESPACE = "http://schemas.mellevex.com/2007/createuser/";
        #endregion

        #region Properties

        internal string Email { get; private set; }
        internal string Username { get; private set; }
        public Profile CurrentProfile { get; private set; }
        /// <summary>
        /// Returns a new list of aliases on each read, for example ["Main", "Alt"] for two profiles
        /// with those aliases; changes to it do not affect _Profiles.
        /// </summary>
        public List<string> AvailableProfiles
        {
            get
            {
                // Requires the first constructor, since the sign-up constructor leaves _Profiles
                // null and Select would then throw.
                var names = _Profiles.Select(p => p.Alias);

                return names.ToList();
            }
        }
        internal string Password { get; private set; }
        internal string FirstName { get; private set; }
        internal string LastName { get; private set; }
        internal string Type { get; private set; }
        #endregion

        #region Constructors

        /// <summary>
        /// This constructor leaves Password, FirstName and LastName null, so ToXML writes those
        /// elements with no content.
        /// </summary>
        public User(Profile currentProfile, List<Profile> profiles, string username, string email)
        {
            _Profiles = profiles;
            CurrentProfile = currentProfile;
            Username = username;
            Email = email;

            Type = "User";
        }

        public User(Profile currentProfile, string username, string password, string email, string firstName, string lastName)
        {
            CurrentProfile = currentProfile;
            Username = username;
            Password = password;
            Email = email;
            FirstName = firstName;
            LastName = lastName;

            Type = "User";
        }
        #endregion

        #region Methods

        /// <summary>
        /// Element order is fixed: account fields, then Persona, then SafeSearchSettings.
        /// CurrentProfile must be non-null, because its alias and URIs are read directly.
        /// </summary>
        public string ToXML()
        {
            var xDoc = new XmlDocument();
            var result = xDoc.CreateElement("CreateUser", XML_NAMESPACE);

            result.AppendChild(_GenerateElement(xDoc, "Email", this.Email));
            result.AppendChild(_GenerateElement(xDoc, "Username", this.Username));
            result.AppendChild(_GenerateElement(xDoc, "FirstName", this.FirstName));
            result.AppendChild(_GenerateElement(xDoc, "LastName", this.LastName));
            result.AppendChild(_GenerateElement(xDoc, "Password", this.Password));
            result.AppendChild(_GenerateElement(xDoc, "UserType", this.Type));

            var persona = xDoc.CreateElement("Persona", XML_NAMESPACE);
            persona.AppendChild(_GenerateElement(xDoc, "Alias", this.CurrentProfile.Alias));
            persona.AppendChild(_GenerateElement(xDoc, "AvatarUri", this.CurrentProfile.AvatarUri));
            persona.AppendChild(_GenerateElement(xDoc, "ProfileImageUri", this.CurrentProfile.ProfileImageUri));
            // SocialAccounts is always written empty; the profile's SocialCollection is not
            // serialized.
            persona.AppendChild(_GenerateElement(xDoc, "SocialAccounts", null));      
            result.AppendChild(persona);

            // SafeSearchSettings is likewise always written as an empty element.
            result.AppendChild(_GenerateElement(xDoc, "SafeSearchSettings", null)); 

            xDoc.AppendChild(result);

            return xDoc.OuterXml;
        }  

        /// <summary>
        /// Wraps a value in a namespaced element through a text node; a null value yields an
        /// element with no text content rather than an error.
        /// </summary>
        XmlElement _GenerateElement(XmlDocument xDoc, string propertyName, string propertyValue)
        {
            var property = xDoc.CreateElement(propertyName, XML_NAMESPACE);
            property.AppendChild(xDoc.CreateTextNode(propertyValue));
            return property;
        }
      

        #endregion
    }
}
