namespace MelleVex.Data
{
    /// <summary>
    /// Denotes an element which can share it's state across the network using a collaberation token.
    /// </summary>
    public interface INetworkable : IImmlElementCollection, IImmlConvertible
    {
        /// <summary>
        /// Gets the network store of this element.
        /// </summary>
        Network Network { get; set; }

        /// <summary>
        /// Acquires this element.
        /// </summary>
        /// <param name="handler">The parties acquiring this element.</param>
        void Acquire(string handler);

        /// <summary>
        /// Releases this element.
        /// </summary>
        /// <param name="handler">The parties releasing this element.</param>
        void Release(string handler);
    }
}
