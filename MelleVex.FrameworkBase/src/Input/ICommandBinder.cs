using System;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Binds command types of type T to receivers; each command type has one receiver, looked up
    /// with GetReceiver and tested with HasReceiver.
    /// </summary>
    public interface ICommandBinder<T>
    {
        /// <summary>
        /// Adds the binding.
        /// </summary>
        /// <typeparam name="U">The type of the Action take as parameter.</typeparam>
        /// <param name="receiver">The receiver.</param>
        /// <param name="commandType">Type of the command.</param>
        void AddBinding<U>(Action<U> receiver, T commandType);

        /// <summary>
        /// Gets the receiver.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <returns>Action that takes one argument and does not return any values.</returns>
        Action<object> GetReceiver(T commandType);

        /// <summary>
        /// Clears the bindings.
        /// </summary>
        void ClearBindings();

        /// <summary>
        /// Removes the binding.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        void RemoveBinding(T commandType);

        ///  <summary>
        ///  Determines whether the specified command type has receiver.
        ///  </summary>
        /// <param name="commandType">Command type.</param>
        bool HasReceiver(T commandType);
    }
}
