namespace MelleVex.Data
{
    /// <summary>
    /// Represents a reference to the method using the delegate.
    /// </summary>
    /// <param name="data"></param>
    public delegate void NetworkUsageHandler(NetworkUseData data);

    /// <summary>
    /// Represents the state of use's ownership.
    /// </summary>
    public enum NetworkUsageStatus
    {
        /// <summary>
        /// Represents the user successfully acquiring the element.
        /// </summary>
        Acquired,
        /// <summary>
        /// Represents an element as available but not acquired.
        /// </summary>
        Available,
        /// <summary>
        /// Represents an operation performed on an element which was owned by another user.
        /// </summary>
        InvalidOwnership,
        /// <summary>
        /// Represents an element which is currently acquired by another party.
        /// </summary>
        Occupied,
        /// <summary>
        /// Represents the use having successfully released an element.
        /// </summary>
        Released
    }
}
