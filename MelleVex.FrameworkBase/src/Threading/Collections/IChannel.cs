using System;

namespace MelleVex.FrameworkBase.Threading.Collections
{
    /// <summary>
    /// The IChannel interface defines a specific collection that is used between threads
    /// for simple producer-consumer schema.
    /// </summary>
    public interface IChannel<T>
    {
        /// <summary>
        /// Puts the specified object in the channel.
        /// If the channel already has the maximum amount of objects in it this method
        /// blocks until an empty space is available in the channel.
        /// </summary>
        /// <param name="toPut">The object to put in the channel.</param>
        void Put(T toPut);

        /// <summary>
        /// Offers the specified to be put into the channel with blocking and a timeout.
        /// If there is room for the specified object in the channel, the channel performs
        /// a Put opration immediately. If the channel does not contain more space, the method blocks
        /// until one becomes available. If the element can be taken while waiting, true is returned.
        /// If not, false is returned.
        /// </summary>
        /// <param name="toPut">Object to put in the channel</param>
        /// <param name="timeout">Amount of time to wait for space in the channel</param>
        /// <returns>True if the object was queued, false if it was not queued</returns>
        bool Offer(T toPut, TimeSpan timeout);

        /// <summary>
        /// Takes the next available object from the channel; blocks if the channel
        /// is empty.
        /// </summary>
        /// <returns>the next available object from the channel</returns>
        T Take();

        /// <summary>
        /// Takes the next available object from the channel; blocks if necessary until one becomes available.
        /// If the method times out from blocking waiting, a false is returned.
        /// </summary>
        /// <param name="output">The object taken from the channel</param>
        /// <param name="timeout">Amount of time to wait for an object to be retrieved</param>
        /// <returns>True if an object was retrieved in the allotted time, false if not. If false is returned the output object will be null.</returns>
        bool Poll(out T output, TimeSpan timeout);

        /// <summary>
        /// Gets a copy of the items contained in the channel.
        /// </summary>
        /// <returns>Copy of the items contained in the channel.</returns>
        T[] Copy();

        /// <summary>
        /// Gets the number of available items in the channel.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the maximum capacity of this channel.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Gets or sets the type of items to be retrieved from the channel.
        /// </summary>
        ChannelType Type { get; set; }
    }
}
