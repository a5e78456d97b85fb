namespace MelleVex.FrameworkBase.Net
{
    /// <summary>
    /// Represents the settings for network connections
    /// </summary>
    public class ConnectionSettings
    {        
        /// <summary>
        /// Gets/Sets the frequency for which clients update their position
        /// </summary>
        public int ClientUpdateFrequency { get; set; }
    }
}
