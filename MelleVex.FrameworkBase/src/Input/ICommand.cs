using System;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Command keyed by type T; Execute passes CommandData's parameter to Receiver, so both are set
    /// before it runs.
    /// </summary>
    public interface ICommand<T>
    {
        /// <summary>
        /// Gets or sets the receiver.
        /// </summary>
        /// <value>The receiver.</value>
        Action<Object> Receiver { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        /// <value>The type.</value>
        T Type { get; set; }

        /// <summary>
        /// Gets or sets the command data.
        /// </summary>
        /// <value>The command data.</value>
        ICommandData<Object> CommandData { get; set; }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        void Execute();
    }
}
