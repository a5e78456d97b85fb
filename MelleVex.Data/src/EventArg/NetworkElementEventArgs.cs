namespace MelleVex.Data.EventArg
{
    /// <summary>
    /// Represents information for events which occur on design server elements.
    /// </summary>
    public class NetworkElementEventArgs : ElementLoadedArgs
    {
        /// <summary>
        /// If true, the process (e.g. loading element) will be cancelled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Gets the networking ID of the element.
        /// </summary>
        public string NetworkID { get; private set; }

        /// <summary>
        /// Gets the owner of the element.
        /// </summary>
        public string Owner { get; private set; }

        /// <summary>
        /// Gets the alias of the element.
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MelleVex.Data.EventArg.NetworkElementEventArgs"/> class.
        /// </summary>
        /// <param name="element">The element being networked.</param>
        /// <param name="networkId">The networking ID which is to be applied to the element.</param>
        /// <param name="owner">The owner of the element.</param>
        public NetworkElementEventArgs(ImmlElement element, string networkId, string alias, string owner)
            : base(element)
        {
            // Alias comes before owner in the parameter list, so callers must pass them in that
            // order. Cancel stays false unless a handler sets it.
            NetworkID = networkId;
            Alias = alias;
            Owner = owner;
        }
    }
}
