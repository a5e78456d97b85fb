using System;
using System.Collections.Generic;
using MelleVex.Data.EventArg;

namespace MelleVex.Data
{
    public interface IImmlElementCollection
    {
        /// <summary>
        /// Gets a list of ImmlElements in this object
        /// </summary>
        IList<ImmlElement> Elements { get; }
        event EventHandler<ImmlCollectionChangedEventArgs> ElementCollectionChanged;

        /// <summary>
        /// Each AcquireReadLock call should be matched by ReleaseReadLock while Elements is being
        /// read.
        /// </summary>
        void AcquireReadLock();
        void ReleaseReadLock();

        /// <summary>
        /// Add returns a string, while Remove and the lookups work by ID or by name.
        /// </summary>
        string Add(ImmlElement childElement);
        /// <summary>
        /// Gets or sets the owner of this collection
        /// </summary>
        ImmlElementCollection Parent { get; set; }
        void Remove(string id);
        ImmlElement GetElementByID(string id);
        ImmlElement GetElementByName(string name);
        /// <summary>
        /// Gets whether to collection contains an element with the specified name
        /// </summary>
        bool ContainsName(string name);
        /// <summary>
        /// Gets whether the collection contains an element with the specified ID
        /// </summary>
        bool ContainsID (string id);
        void Clear();
    }
}
