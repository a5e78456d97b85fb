using System;

namespace MelleVex.FrameworkBase.Input
{
    /// <summary>
    /// Turns input data into commands of type T keyed by K, taking receivers from Binder and
    /// parameters from DataBuilder; AddMapping pairs a source type with the command type to build.
    /// </summary>
    public interface ICommandBuilder<T, K> where T : ICommand<K>
    {
        /// <summary>
        /// Adds the mapping.
        /// </summary>
        /// <param name="fromType">The type of the input data.</param>
        /// <param name="toType">The type of the command to build.</param>
        void AddMapping(Type fromType, Type toType);

        /// <summary>
        /// Builds the specified data.
        /// </summary>
        /// <typeparam name="V">The type of the data.</typeparam>
        /// <param name="data">The data.</param>
        T Build<V>(V data) where V : IInputCommandData<K>;

        /// <summary>
        /// Gets or sets the binder.
        /// </summary>
        /// <value>The binder.</value>
        ICommandBinder<K> Binder { get; set; }

        /// <summary>
        /// Gets or sets the data builder.
        /// </summary>
        /// <value>The data builder.</value>
        ICommandDataBuilder<IInputCommandData<K>, K> DataBuilder { get; set; }
    }
}
