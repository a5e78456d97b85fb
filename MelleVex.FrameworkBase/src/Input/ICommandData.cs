namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Carries the single parameter passed to a command's receiver.
    /// </summary>
    public interface ICommandData<U>
    {
        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        /// <value>The parameter.</value>
        U Parameter { get; set; }
    }
}
