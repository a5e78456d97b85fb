using System;
using System.Collections.Generic;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an immlElement within an IMML document
    /// </summary>
    public class ImmlElement : BindableObject, IRuntimeReferencable, ICloneable, IDisposable
    {
        public event EventHandler<EventArgs> FocusRequested;
        /// <summary>
        /// Copying the delegate to a local first means a handler that unsubscribes on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected virtual void OnFocusRequested(EventArgs e)
        {
            EventHandler<EventArgs> handler = FocusRequested;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Unique identifier for the element
        /// </summary>
        public string ID { get; set; }

        /// <summary>
        /// Optional reference to the parent element of the immlElement.
        /// </summary>
        public virtual ImmlElementCollection Parent { get; set; }

        /// <summary>
        /// Context sets the view context that this element is attached to. Root refers to root context views and specific names denote more specific contexts. (ie. userList for Networked users list view ["/userList" would show node in Networked users list view]).
        /// </summary>
        public string Context {get;set;}

        /// <summary>
        /// Descriptive name for the immlElement
        /// </summary>
        public string Name 
        {
            get { return _Name; }
            set
            {
                // Assigning the current value is a no-op and raises no event; a null value only
                // throws when it differs from the current name.
                if (_Name != value)
                {
                    if (value == null)
                        throw new Exception("Name cannot be null");

                    string oldValue = _Name;
                    _Name = value;
                    // Passing both old and new values lets a parent collection update its
                    // name-to-ID map; the Name change handler in ImmlElementCollection reads them.
                    RaisePropertyChanged("Name", oldValue, _Name);
                }
            }
        }
        protected bool _IsLoaded;
        protected string _Name;
        /// <summary>
        /// Defines collection for MelleVex engine use, to store settings that custom runtime code wants to share.
        /// </summary>
        protected Dictionary<string, object> _Defines;

        #region Interface
        /// <summary>
        /// Returns a clone of the element.
        /// </summary>
        /// <returns>New object instance containing the same values as another.</returns>
        public virtual object Clone()
        {
            return (new ImmlElement(this));
        }
        /// <summary>
        /// This constructor accepts an existing immlElement as a parameter and sets the name and parent collection properties with the existing element's values.
        /// </summary>
        /// <param name="other">The immlElement to clone</param>
        protected ImmlElement(ImmlElement other)
        {
            _Name = other.Name;
            Parent = other.Parent;
            _Defines = new Dictionary<string, object>(other._Defines);
        }
        /// <summary>
        /// Dispose any resources allocated.
        /// </summary>
        public virtual void Dispose()
        {

        }
        /// <summary>
        /// Initializes a new instance of the immlElement class. This constructor sets default values for the properties.
        /// </summary>
        public ImmlElement()
        {
            _Defines = new Dictionary<string,object>();
            ID = Util.GenerateUniqueID();
        }
        /// <summary>
        /// Loads the object into the engine.
        /// </summary>
        public virtual void Load()
        {
            _IsLoaded = true;
        }
        /// <summary>
        /// Raises the FocusRequested event allowing the UI to focus it's view on this element.
        /// </summary>
        public void Focus()
        {
            OnFocusRequested(EventArgs.Empty);
        }
        /// <summary>
        /// Adds or updates a user defined value on the element. Use unique keys to prevent conflicts with MelleVex engine's internal defines.
        /// </summary>
        /// <param name="key">The attribute identifier.</param>
        /// <param name="value">The attribute value.</param>
        public void Set(string key, object value)
        {
            // A key that already exists is overwritten, so the last Set wins.
            if (_Defines.ContainsKey(key))
            {
                _Defines[key] = value;
            }
            else
            {
                _Defines.Add(key, value);
            }
        }
        /// <summary>
        /// Returns a user defined value. If the attribute does not exist, the method will return null.
        /// </summary>
        /// <param name="key">The attribute identifier.</param>
        /// <returns></returns>
        public object Get(string key)
        {
            object keyValue;
            _Defines.TryGetValue(key, out keyValue);
            return keyValue;
        }
        /// <summary>
        /// Returns a user defined value. If the attribute does not exist, the method will return the default value for the type T. 
        /// </summary>
        /// <typeparam name="T">The type of the value returned. If the types do not match, an exception is raised.</typeparam>
        /// <param name="key">The attribute identifier.</param>
        /// <returns></returns>
        public T Get<T>(string key)
        {
            object keyValue;
            _Defines.TryGetValue(key, out keyValue);
            // A missing key and a key stored with a null value both return default(T). A stored
            // value of another type throws InvalidCastException from the cast.
            if (keyValue == null) return default(T);
            return (T)keyValue;
        }
        #endregion
    }
}
