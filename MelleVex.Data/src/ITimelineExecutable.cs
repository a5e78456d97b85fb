using System;
using MelleVex.Data.EventArg;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an object which can exexute within a timeline.
    /// </summary>
    public interface ITimelineExecutable
    {
        /// <summary>
        /// Raised when this instance has performed one execution.
        /// </summary>
        event EventHandler<TypedEventArgs<object>> Executed;

        /// <summary>
        /// Runs the execution on a new thread.
        /// </summary>
        void BeginExecute();

        /// <summary>
        /// Runs the execution on a new thread.
        /// </summary>
        /// <param name="sender">The object which is request execution.</param>
        /// <param name="args">Custom arguments to be passed into the execution.</param>
        void BeginExecute(object sender, object args);

        /// <summary>
        /// Runs the execution synchronously.
        /// </summary>
        void Execute();

        /// <summary>
        /// Runs the execution synchronously.
        /// </summary>
        /// <param name="sender">The object which is request execution.</param>
        /// <param name="args">Custom arguments to be passed into the execution.</param>
        void Execute(object sender, object args);
    }
}
