namespace MelleVex.Data
{
    /// <summary>
    /// Represents information sent when a connection to a design server has been established.
    /// </summary>
    public class ConnectionEstablishedData
    {
        /// <summary>
        /// Gets the server-assigned networking ID of the client.
        /// </summary>
        public string ID { get; private set; }

        /// <summary>
        /// Gets the alias of the connection.
        /// </summary>
        public string Alias { get; private set; }

        /// <summary>
        /// Gets the name of the design document associated with this connection.
        /// </summary>
        public string Document { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MelleVex.Data.ConnectionEstablishedData"/> class.
        /// </summary>
        /// <param name="id">The server-assigned id.</param>
        public ConnectionEstablishedData(string id, string alias, string documentName)
        {
            // The setters are private, so these three values are fixed here. The documentName
            // argument is exposed as Document.
            ID = id;
            Alias = alias;
            Document = documentName;
        }
    }
}
