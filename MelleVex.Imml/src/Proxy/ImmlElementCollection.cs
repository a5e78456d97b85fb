using System;
using System.Linq;
using MelleVex.Imml.Scene.Controls;

namespace MelleVex.Imml.Proxy
{
    /// <summary>
    /// The base class of a colleciton of Imml elements
    /// </summary>
    public class ImmlElementCollection : ImmlElement
    {
        private bool _IsCollectionCached;

        /* Used so i don't have to cast all the time */
        private MelleVex.Data.ImmlElementCollection _ElementCollection;

        public bool HasChildElements
        {
            get
            {
                return ElementCollection.HasChildElements;
            }
        }

        /// <summary>
        /// The cast is done once and cached, so later changes to InternalElement are not seen here.
        /// </summary>
        internal MelleVex.Data.ImmlElementCollection ElementCollection
        {
            get
            {
                if (!_IsCollectionCached)
                {
                    _ElementCollection = InternalElement as MelleVex.Data.ImmlElementCollection;
                    _IsCollectionCached = true;
                }
                return _ElementCollection;
            }
        }

        /// <summary>
        /// Wraps a new, empty collection; the typed field is filled lazily on first use of
        /// ElementCollection.
        /// </summary>
        public ImmlElementCollection()
        {
            InternalElement = new MelleVex.Data.ImmlElementCollection();
        }

        /// <summary>
        /// Wraps an existing collection; the typed field is filled lazily on first use of
        /// ElementCollection.
        /// </summary>
        internal ImmlElementCollection(MelleVex.Data.ImmlElementCollection collection)
        {
            InternalElement = collection;
        }

        /// <summary>
        /// Acquire the right to read from this collection
        /// </summary>
        public void AcquireReadLock()
        {
            ElementCollection.AcquireReadLock();
        }

        /// <summary>
        /// Returns the value given back by the wrapped collection's Add.
        /// </summary>
        public string Add(ImmlElement element)
        {
            return ElementCollection.Add(element.InternalElement);
        }

        public void Clear()
        {
            ElementCollection.Clear();
        }

        public bool ContainsID(string id)
        {
            return ElementCollection.ContainsID(id);
        }

        public bool ContainsName(string name)
        {
            return ElementCollection.ContainsName(name);
        }

        /// <summary>
        /// Tell this collection you no longer need to read from it
        /// </summary>
        public void ReleaseReadLock()
        {
            ElementCollection.ReleaseReadLock();
        }

        /// <summary>
        /// Looks the element up by name and removes it by ID; any failure, including an unknown
        /// name, is rethrown as one general exception.
        /// </summary>
        public void Remove(string name)
        {
            try
            {
                ElementCollection.Remove(_ElementCollection.GetElementByName(name).ID);
            }
            catch
            {
                throw new Exception("Error removing element with name: " + name + " from the collection");
            }
        }
    }
}
