namespace MelleVex.Data
{
    /// <summary>
    /// Represents an object which contains a property to tell whether it should
    /// respond to input events.
    /// </summary>
    public interface IInputSink
    {
        /// <summary>
        /// Gets or sets whether to ignore input.
        /// </summary>
        bool SuppressInput { get; set; }
    }
}
