using System;

namespace MelleVex.FrameworkBase.Input
{
    [Serializable]
    public class Command<T> : ICommand<T>
    {
        /// <summary>
        /// Stores a Command&lt;EnumType, Delegateless&gt; for quick access through Builder.
        /// </summary>
        /// <param name="receiver"></param>
        public Command(Action<object> receiver)
        {
            this.Receiver = receiver;
        }

        /// <summary>
        /// Stores a Command&lt;T&gt; for quick access through its
        /// builder.
        /// </summary>
        /// <param name="receiver"></param>
        /// <param name="data"></param>
        public Command(Action<object> receiver, ICommandData<object> data)
            : this(receiver)
        {
            this.CommandData = data;
        }

        /// <summary>
        /// Default constructor.
        ///
        /// Creates an empty Command with no receiver or data.
        /// </summary>
        public Command() { }

        #region Properties

        public T Type { get; set; }

        private Action<object> _Receiver = null;
        public Action<object> Receiver
        {
            get
            {
                return _Receiver;
            }
            set
            {
                _Receiver = value;
            }
        }

        /// <summary>
        /// Command data to be passed to the receiver when the command is executed.
        /// </summary>
        public ICommandData<object> CommandData { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Executes an action with the data contained within the command data.  The messaging facilities
        /// are encapsulated within the command and are not available to the user.
        /// </summary>
        public virtual void Execute()
        {
            object parameter = null;

            if (CommandData != null)
            {
                parameter = this.CommandData.Parameter;
            }
            // A command with no receiver has nobody to run it and does nothing.
            if (this.Receiver != null)
            {
                this.Receiver(parameter);
            }
        }
        #endregion

        /// <summary>
        /// Throws when T is a reference type and Type has not been set.
        /// </summary>
        public override string ToString()
        {
            return Type.ToString();
        }
    }
}
