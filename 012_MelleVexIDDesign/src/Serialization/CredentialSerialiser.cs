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
        static readonly byte[] _Entropy = Encoding.ASCII.GetBytes("MelleVex.ID.Credentials");

        public static void Write(string path, string username, string passwordHash)
        {
            Dictionary<string, string> credentials = new Dictionary<string, string>();
            credentials.Add(USERNAME_KEY, username);
            credentials.Add(PASSWORD_KEY, passwordHash);

            Serialiser.Protect(path, credentials, _Entropy, ProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Reads a login saved by Write: the username as Key and the password hash as Value.
        /// </summary>
        public static KeyValuePair<string, string> Read(string path)
        {
            IDictionary<string, string> credentials = Serialiser.Unprotect(path, _Entropy, ProtectionScope.CurrentUser);

            return new KeyValuePair<string, string>(credentials[USERNAME_KEY], credentials[PASSWORD_KEY]);
        }
    }
}
