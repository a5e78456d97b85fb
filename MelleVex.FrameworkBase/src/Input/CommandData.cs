using System;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Data that is packaged together when the commands are called
    /// </summary>
    /// <typeparam name="U">Any object</typeparam>
    [Serializable]
    public class CommandData<U> : ICommandData<U>
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameter"></param>
        public CommandData(U parameter)
        {
            // Because the class is [Serializable], U must also be serializable for an instance to
            // serialize.
            Parameter = parameter;
        }

        /// <summary>
        /// Gets/Sets the parameter of the command
        /// </summary>
        public U Parameter { get; set; }

    }
}
