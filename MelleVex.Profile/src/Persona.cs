using System.Collections.Generic;
using MelleVex.Data.Collections;

namespace MelleVex.Profile
{
    /// <summary>
    /// One identity of a User; every property is optional and stays null when its attribute is
    /// absent.
    /// </summary>
    public class Persona
    {
        public string Email { get; set; }
        /// <summary>
        /// Alias is the user defined display name
        /// for this persona.
        /// </summary>
        public string Alias { get; set; }
        /// <summary>
        /// Uri for avatar image relative to __MediaCenter
        /// </summary>
        public string AvatarUri { get; set; }
        /// <summary>
        /// Uri for profile image relative to __MediaCenter
        /// </summary>
        public string ProfileImageUri { get; set; }
        /// <summary>
        /// Only Name is filled when a profile is read; other Group fields stay unset.
        /// </summary>
        public List<Group> Groups { get; set; }
        /// <summary>
        /// Types and account usernames for this persona accross multiple providers.
        /// Examples: { "GMail" => "someone@mail.example" } 
        ///           { "LinkedIn" => "http://profiles.example/someone" }
        /// </summary>
        public ThreadSafeDictionary<string, string> SocialCollection { get; set; }

        public Persona()
        {
            // Both collections start empty, so ProfileReader can add accounts and groups without
            // null checks.
            this.SocialCollection = new ThreadSafeDictionary<string, string>();
            this.Groups = new List<Group>();
        }
    }
}
