namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Extracts the parameter a receiver will be called with from input data keyed by K.
    /// </summary>
    public interface ICommandDataBuilder<T, K> where T : IInputCommandData<K>
    {
        /// <summary>
        /// Gets the data triggering the specified receiver.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        ICommandData<object> GetCommandData(T inputData);
    }
}
