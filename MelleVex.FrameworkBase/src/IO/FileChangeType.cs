namespace MelleVex.FrameworkBase.IO
{
    /// <summary>
    /// Defines change types for enum.
    /// </summary>
    public enum FileChangeType
    {
        /// <summary>
        /// File was added to the directory being watched.
        /// </summary>
        Added = 0,

        /// <summary>
        /// File that was already in the directory changed in any way.
        /// </summary>
        Changed = 1,

        /// <summary>
        /// File was deleted from the directory being watched.
        /// </summary>
        Deleted = 2
    }
}
