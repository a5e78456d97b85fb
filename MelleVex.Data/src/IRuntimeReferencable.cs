namespace MelleVex.Data
{
    /// <summary>
    /// Defines properties used to access the element at runtime.
    /// </summary>
    public interface IRuntimeReferencable
    {
        /// <summary>
        /// Gets or sets the ID of the object.
        /// </summary>
        string ID { get; set; }
    }
}
