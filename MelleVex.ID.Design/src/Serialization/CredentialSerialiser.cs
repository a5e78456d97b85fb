/*
 * Puts the username and password hash under fixed keys in a dictionary and passes it to
 * Serialiser.Protect with a constant entropy and the current-user scope.
 */
using System.Collections.Generic;
using System.Text;
using MelleVex.FrameworkBase.IO;

namespace MelleVex.FrameworkBase.Serialization
{
    /// <summary>
    /// Saves a remembered login (username and password hash) protected for the current user.
    /// </summary>
    public static class CredentialSerialiser
    {
        const string USERNAME_KEY = "Username";
        const string PASSWORD_KEY = "Password";
        /// <summary>
        /// The same entropy bytes must be given when reading the file back.
        /// </summary>
        static readonly byte[] _Entropy = Encoding.ASCII.GetBytes("MelleVex.ID.Credentials");

        public static void Write(string path, string username, string passwordHash)
        {
            Dictionary<string, string> credentials = new Dictionary<string, string>();
            credentials.Add(USERNAME_KEY, username);
            credentials.Add(PASSWORD_KEY, passwordHash);

            Serialiser.Protect(path, credentials, _Entropy, ProtectionScope.CurrentUser);
        }
    }
}
