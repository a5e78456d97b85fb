namespace MelleVex.Data
{
    /// <summary>
    /// Represents the status of a connection to a design server.
    /// </summary>
    public enum ConnectionStatus
    {
        /// <summary>
        /// Indicates a connection is in the process of being established.
        /// </summary>
        Connecting,
        /// <summary>
        /// Indicates a connection is established.
        /// </summary>
        Connected,
        /// <summary>
        /// Indicates a connection is disconnected.
        /// </summary>
        Diconnected
    }
}
