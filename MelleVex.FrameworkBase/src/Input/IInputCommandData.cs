namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Input data naming the command type it should become.
    /// </summary>
    public interface IInputCommandData<T>
    {
        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>The type of the command.</value>
        T CommandType { get; set; }
    }
}
