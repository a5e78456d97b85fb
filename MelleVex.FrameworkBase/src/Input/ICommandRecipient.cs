namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Receives commands addressed by VirtualPath.
    /// </summary>
    public interface ICommandRecipient<T>
    {
        /// <summary>
        /// Gets or sets the virtual path.
        /// </summary>
        /// <value>The virtual path.</value>
        string VirtualPath { get; set; }
        /// <summary>
        /// Queues the command for later execution rather than running it at once.
        /// </summary>
        void Enqueue(T command);
    }
}
