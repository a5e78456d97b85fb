/*
 * Bundles a command builder, executer and binder supplied by the caller; the command queue is not
 * held separately but read through from the executer.
 */
using MelleVex.FrameworkBase.Threading.Collections;
using MelleVex.FrameworkBase.Collections;

namespace MelleVex.FrameworkBase.Input
{
    public class CommandManager<T, K> : ICommandManager<T, K> where
        T : ICommand<K>
    {
        #region Constructors

        /// <summary>
        /// All three are stored as given; this class does not pass the binder on to the executer.
        /// </summary>
        public CommandManager(ICommandBuilder<T, K> commandBuilder, ICommandExecuter<T, K> commandExecuter, ICommandBinder<K> commandBinder)
        {
            this.CommandBuilder = commandBuilder;
            this.CommandExecuter = commandExecuter;
            this.CommandBinder = commandBinder;
        }

        #endregion

        public ICommandBuilder<T, K> CommandBuilder
        {
            get;
            private set;
        }

        public ICommandExecuter<T, K> CommandExecuter
        {
            get;
            private set;
        }

        public ICommandBinder<K> CommandBinder
        {
            get;
            private set;
        }

        public IChannel<T> CommandQueue
        {
            get { return this.CommandExecuter.CommandQueue; }
        }
    }
}
