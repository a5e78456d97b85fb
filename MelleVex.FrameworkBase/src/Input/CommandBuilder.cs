using System;
using System.Collections.Generic;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Constructs a Command from an ICommandData.
    ///
    /// Searches the Builder's mapping to find the correct Command to construct from the ICommandData.
    /// </summary>
    public class CommandBuilder<T, K> : ICommandBuilder<T, K>
        where T : ICommand<K>
    {
        /// <summary>
        /// Represents a type T mapping to a type K.
        ///
        /// T and K must acknowledge this.
        /// </summary>
        private Dictionary<Type, Type> _Mappings;

        /// <summary>
        /// Stores dataBuilder. Only the two-argument constructor sets Binder.
        /// </summary>
        public CommandBuilder(ICommandDataBuilder<IInputCommandData<K>, K> dataBuilder)
        {
            _Mappings = new Dictionary<Type, Type>();
            DataBuilder = dataBuilder;
        }
        public CommandBuilder(ICommandDataBuilder<IInputCommandData<K>, K> dataBuilder, ICommandBinder<K> binder)
            : this(dataBuilder)
        {
            Binder = binder;
        }


        #region Properties

        /// <summary>
        /// Data Packet builder.  If it is not set in the constructor, it will be null and must be set
        /// before changing the data packet data
        /// </summary>
        public ICommandDataBuilder<IInputCommandData<K>, K> DataBuilder { get; set; }

        /// <summary>
        /// Command Binder.  If it is not set in the constructor, it will be null and must be set
        /// before changing the data packet data
        /// </summary>
        public ICommandBinder<K> Binder { get; set; }

        #endregion

        /// <summary>
        /// Adds a mapping between a from type to a to type
        ///
        /// Used when building a command.
        /// </summary>
        /// <param name="fromType">Where you are coming from.</param>
        /// <param name="toType">Where you are going to.</param>
        public void AddMapping(Type fromType, Type toType)
        {
            // Dictionary.Add throws ArgumentException if the same source type is mapped twice.
            _Mappings.Add(fromType, toType);
        }

        /// <summary>
        /// Builds a command from the specified data.
        /// </summary>
        /// <typeparam name="V">Data type.</typeparam>
        /// <param name="data">Data</param>
        /// <returns>Constructed Command</returns>
        public T Build<V>(V data)
            where V : IInputCommandData<K>
        {
            // This runs outside the try, so a null DataBuilder throws to the caller instead of
            // giving default(T).
            ICommandData<object> commandData = DataBuilder.GetCommandData(data);
            try
            {
                K key = data.CommandType;
                T command;
                Type toType = _Mappings[typeof(V)];
                command = (T)Activator.CreateInstance(toType);
                if (Binder.HasReceiver(key))
                {
                    command.Receiver = Binder.GetReceiver(key);
                }

                command.Type = key;
                command.CommandData = commandData;
                return command;
            }
            catch (KeyNotFoundException) // keyvaluepair not found
            {

            }
            catch (ArgumentException)
            {

            }
            return default(T);
        }
    }
}
