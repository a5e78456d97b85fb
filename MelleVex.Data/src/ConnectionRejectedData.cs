namespace MelleVex.Data
{
    /// <summary>
    /// Represents information sent when a connection to a design server has been rejected.
    /// </summary>
    public class ConnectionRejectedData
    {
        /// <summary>
        /// Gets or sets the reason the connection has been rejected.
        /// </summary>
        public string Reason { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MelleVex.Data.ConnectionRejectedData"/> class.
        /// </summary>
        /// <param name="reason">The reason the connection was rejected.</param>
        public ConnectionRejectedData(string reason)
        {
            // The reason is stored as given, so null or empty is accepted. The public setter
            // allows it to be replaced later.
            Reason = reason;
        }
    }
}
