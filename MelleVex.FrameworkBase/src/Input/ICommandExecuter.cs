using MelleVex.FrameworkBase.Threading.Collections;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Executes commands of type T taken from CommandQueue, using Binder to resolve receivers;
    /// queue and binder must share the key type K.
    /// </summary>
    public interface ICommandExecuter<T, K> where T : ICommand<K>
    {
        /// <summary>
        /// Gets the command queue.
        /// </summary>
        /// <value>The command queue.</value>
        IChannel<T> CommandQueue { get; }

        /// <summary>
        /// Gets or sets the binder.
        /// </summary>
        /// <value>The binder.</value>
        ICommandBinder<K> Binder { get; set; }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        void Execute();
    }
}
