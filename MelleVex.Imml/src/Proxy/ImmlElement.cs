using System;
using MelleVex.Data;
using MelleVex.Imml.Scene.Controls;

namespace MelleVex.Imml.Proxy
{
    /// <summary>
    /// Base class for all Imml elements
    /// </summary>
    public abstract class ImmlElement
    {
        /// <summary>
        /// A new proxy is built on every read, so two reads may not return the same object.
        /// </summary>
        public ImmlElementCollection Parent
        {
            get
            {
                return ElementProxyFactory.CreateProxy(InternalElement.Parent) as ImmlElementCollection;
            }
        }

        /// <summary>
        /// Gets or sets the name of this element
        /// </summary>
        public string Name
        {
            get
            {
                return InternalElement.Name;
            }
            set
            {
                InternalElement.Name = value;
            }
        }

        /// <summary>
        /// Try to acquire the network lock on this element
        /// </summary>
        /// <param name="handler">The name to used to identify this instance</param>
        public void Acquire(string handler)
        {
            // Only networkable elements with networking enabled can take a lock; anything else
            // throws.
            if (!(this.InternalElement is MelleVex.Data.INetworkable) || !(this.InternalElement as MelleVex.Data.INetworkable).Network.Enabled)
            {
                throw new Exception("This element cannot be acquired");
            }

            (this.InternalElement as MelleVex.Data.INetworkable).Acquire(handler);
        }


        /// <summary>
        /// Tell this element we no longer need the network lock
        /// </summary>
        /// <param name="handler">The name used to identify this instance</param>
        public void Release(string handler)
        {
            // The same check as Acquire applies, so a lock can only be released under the
            // conditions it could be taken.
            if (!(this.InternalElement is MelleVex.Data.INetworkable) || !(this.InternalElement as MelleVex.Data.INetworkable).Network.Enabled)
            {
                throw new Exception("This element cannot be released");
            }

            (this.InternalElement as MelleVex.Data.INetworkable).Release(handler);
        }

        /// <summary>
        /// Set the property with key = value, where the key is the property name
        /// </summary>
        /// <param name="key">The property name</param>
        /// <param name="value">The property value</param>
        public void Set(string key, object value)
        {
            // Values are passed by property name straight to the wrapped element.
            InternalElement.Set(key, value);
        }

        /// <summary>
        /// Get the property with the name = key
        /// </summary>
        /// <param name="key">The property name</param>
        /// <returns>The value of the property with the corrosponding key Or null if the property doesn't exist</returns>
        public object Get(string key)
        {
            return InternalElement.Get(key);
        }

        /// <summary>
        /// Subclasses override this to keep a typed reference to the same element in step.
        /// </summary>
        internal virtual MelleVex.Data.ImmlElement InternalElement { get; set; }
    }
}
