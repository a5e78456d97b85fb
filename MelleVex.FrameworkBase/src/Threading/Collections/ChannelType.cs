namespace MelleVex.FrameworkBase.Threading.Collections
{
    /// <summary>
    /// Defines different types of <see cref="IChannel{T}" />.
    /// </summary>
    public enum ChannelType
    {
        /// <summary>
        /// Object received first is always retrieved first.
        /// </summary>
        Fifo = 0,

        /// <summary>
        /// Object received last is retrieved first.
        /// </summary>
        Lifo = 1
    }
}
