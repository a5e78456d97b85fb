namespace MelleVex.FrameworkBase.IO
{
    /// <summary>
    /// Defines how the data is protected in DataProtectionStream / DataUnprotectionStream.
    /// </summary>
    public enum ProtectionScope
    {
        /// <summary>
        /// The data can be decrypted by any process running under the same user profile
        /// as the encrypting process. Another user cannot decrypt the data.
        /// </summary>
        CurrentUser = 0,

        /// <summary>
        /// Any process on the computer can decrypt data protected by using this scope.
        /// </summary>
        LocalMachine = 1
    }
}
