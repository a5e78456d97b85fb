using MelleVex.FrameworkBase.Threading.Collections;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Groups the builder, executer, binder and queue for one command type so that a producer and a
    /// consumer share one queue.
    /// </summary>
    public interface ICommandManager<T, K> where T : ICommand<K>
    {
        /// <summary>
        /// Gets the command builder.
        /// </summary>
        /// <value>The command builder.</value>
        ICommandBuilder<T, K> CommandBuilder { get; }

        /// <summary>
        /// Gets the command executer.
        /// </summary>
        /// <value>The command executer.</value>
        ICommandExecuter<T, K> CommandExecuter { get; }

        /// <summary>
        /// Gets the command binder.
        /// </summary>
        /// <value>The command binder.</value>
        ICommandBinder<K> CommandBinder { get; }

        /// <summary>
        /// Gets the command queue.
        /// </summary>
        /// <value>The command queue.</value>
        IChannel<T> CommandQueue { get; }
    }
}
