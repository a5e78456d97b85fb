/*
 * Drains a command channel and runs each command, first binding a receiver by command type when
 * the command has none.
 */
using System;

using MelleVex.FrameworkBase.Threading.Collections;
using MelleVex.FrameworkBase.Collections;

namespace MelleVex.FrameworkBase.Input
{
    [Serializable]
    public class CommandExecuter<T, K> : ICommandExecuter<T, K>
        where T : ICommand<K>
    {

        public CommandExecuter(IChannel<T> queue)
        {
            this.CommandQueue = queue;
        }

        public CommandExecuter(IChannel<T> queue, ICommandBinder<K> binder)
            : this(queue)
        {
            Binder = binder;
        }

        public IChannel<T> CommandQueue
        {
            get;
            private set;
        }

        public ICommandBinder<K> Binder
        {
            get;
            set;
        }

        public void Execute()
        {
            // Loops until Count reads zero; a Poll that fails within its 10-tick timeout, such as
            // when another consumer took the item, just re-checks Count.
            while (this.CommandQueue.Count > 0)
            {
                T command;
                if (this.CommandQueue.Poll(out command, TimeSpan.FromTicks(10)))
                {
                    // An exception thrown while binding or executing is caught and discarded, so
                    // the remaining queued commands still run.
                    try
                    {
                        if (command.Receiver == null)
                        {
                            command.Receiver = Binder.GetReceiver(command.Type);
                        }
                        command.Execute();
                    }
                    catch (Exception) { }
                }
            }
        }
    }
}
