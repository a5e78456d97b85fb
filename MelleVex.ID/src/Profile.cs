/*
 * Holds one persona's alias, image links, email, group names and social accounts keyed by account
 * type. The five-argument constructor chains to the three-argument one and then replaces its
 * collections with the ones it was given.
 */
using System.Collections.Generic;


namespace MelleVex.ID
{
    public class Profile
    {
        #region Properties

        public string Alias { get; private set; }
        public string ProfileImageUri { get; set; }
        public string AvatarUri { get; set; }
        public string Email { get; set; }
        public Dictionary<string, string> SocialCollection { get; private set; }
        public List<string> Groups { get; private set; }
        #endregion

        #region Constructors
        public Profile(string alias, string profileImageUri, string avatarUri)
        { 
            Alias = alias;
            ProfileImageUri = profileImageUri;
            AvatarUri = avatarUri;
            // The three-argument constructor leaves Groups null; only SocialCollection gets an
            // empty default here.
            SocialCollection = new Dictionary<string, string>();
        }

        public Profile(string alias, string profileImageUri, string avatarUri, List<string> groups, Dictionary<string, string> socialCollection)
            : this(alias, profileImageUri, avatarUri)
        {
            this.Groups = groups;
            // Stores the caller's dictionary reference, replacing the empty one created by the
            // chained constructor.
            this.SocialCollection = socialCollection;
        }
        #endregion

    }
}
