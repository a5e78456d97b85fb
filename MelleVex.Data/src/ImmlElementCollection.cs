using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Runtime.CompilerServices;
using MelleVex.Data.Exceptions;
using MelleVex.Data.EventArg;
using MelleVex.Data.Collections;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents a container object which may contain MelleVex data elements of type immlElement.
    /// </summary>
    public class ImmlElementCollection : ImmlElement, IImmlElementCollection, IReadLockable
    {
        /// <summary>
        /// Raised after an item is added or removed from the collection.
        /// </summary>
        public event EventHandler<ImmlCollectionChangedEventArgs> ElementCollectionChanged;

        /// <summary>
        /// Raises the ElementCollectionChanged event
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnElementCollectionChanged(ImmlCollectionChangedEventArgs e)
        {
            EventHandler<ImmlCollectionChangedEventArgs> handler = ElementCollectionChanged;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Observable list of the elements held directly by this collection.
        /// </summary>
        public IList<ImmlElement> Elements { get; set; }

        
        /// <summary>
        /// Indicates if the collection has items in it.
        /// </summary>
        public bool HasChildElements
        {
            get { return _Elements.Count > 0; }
        }

        /// <summary>
        /// Collection of MelleVex elements.
        /// </summary>
        private ThreadSafeDictionary<string, ImmlElement> _Elements;

        /// <summary>
        /// Names to look up object IDs.
        /// </summary>
        private ThreadSafeDictionary<string, string> _NameToSystemID;

        /// <summary>
        /// Lock object used for multi-threaded data manipulation.
        /// </summary>
        protected ReaderWriterLock _SyncRoot;

        /// <summary>
        /// Time to wait to acquire lock.
        /// </summary>
        protected int _Timeout = 2000;

        /// <summary>
        /// Identifies the current collection element id.
        /// </summary>
        private int _CollectionID;

        private object _IDLock = new Object();
        private object _NameLock = new Object();
        private object _InnerNameLock = new Object();

        /// <summary>
        /// Initializes a new instance of the MelleVex.ImmlElementCollection class.
        /// </summary>
        public ImmlElementCollection()
        {
            _SyncRoot = new ReaderWriterLock();
            _Elements = new ThreadSafeDictionary<string, ImmlElement>();
            Elements = new System.Collections.ObjectModel.ObservableCollection<ImmlElement>();
            _NameToSystemID = new ThreadSafeDictionary<string, string>();
        }

        #region IReadLockable Members

        public bool IsReaderLockHeld
        {
            get { return _SyncRoot.IsReaderLockHeld;}
        }

        /// <summary>
        /// Explicitely acquires a reader lock on the collection
        /// </summary>
        public void AcquireReadLock()
        {
            _SyncRoot.AcquireReaderLock(_Timeout);
        }

        /// <summary>
        /// Returns a reader lock on the collection
        /// </summary>
        public void ReleaseReadLock()
        {
            if (_SyncRoot.IsReaderLockHeld)
                _SyncRoot.ReleaseReaderLock();
        }
        #endregion


        /// <summary>
        /// Adds an MelleVex element to the collection
        /// </summary>
        /// <param name="element">The element to add</param>
        /// <returns>The ID of the newly added element</returns>
        public string Add(ImmlElement element)
        {
            element.ID = _GetUniqueID();
            element.Parent = this;

            //recurse over all child elements in case we have added a pre-existing ImmlElementCollection
            if (element is ImmlElementCollection && (element as ImmlElementCollection).HasChildElements)
            {
                ImmlElementCollection col = element as ImmlElementCollection;

                Util.RecurseIntoCollection(col, null, (recurseData) =>
                {
                    recurseData.ChildElement.Name = ValidateName(recurseData.ChildElement);
                    
                });
            }
            #region Get unique element name
            // Get new name for element
            lock (_NameLock)
            {
                if (string.IsNullOrEmpty(element.Name))
                {
                    element.Name = element.GetType().Name;
                }
                element.Name = ValidateName(element);

                // If the validated name is still taken, the element is renamed to empty and not
                // mapped. It can then be found by ID but not by name.
                if (!_NameToSystemID.ContainsKey(element.Name))
                    _NameToSystemID.Add(element.Name, element.ID);
                else
                    element.Name = string.Empty;
            }
            #endregion

            try
            {
                // AcquireWriterLock throws ApplicationException after the 2000 ms timeout; the
                // catch below releases the lock only if it is actually held, then rethrows.
                _SyncRoot.AcquireWriterLock(_Timeout);
                _Elements.Add(element.ID, element);
                Elements.Add(element);
                _SyncRoot.ReleaseWriterLock();

                // The collection-changed event fires outside the writer lock, so handlers such as
                // Trigger's can call back into the collection without deadlocking.
                OnElementCollectionChanged(new ImmlCollectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Add, element));
                element.PropertyChanged += new PropertyChangedEventHandler(element_PropertyChanged);

                return element.ID;
            }
            catch (Exception exc)
            {
                if (_SyncRoot.IsWriterLockHeld)
                    _SyncRoot.ReleaseWriterLock();
                // "throw exc" resets the stack trace to this point.
                throw exc;
            }
        }

        /// <summary>
        /// Virtual function to handle name resolutions when elements are added etc..
        /// </summary>
        /// <returns>A unique string value where the incoming element's name possibly was a duplicate.</returns>
        protected virtual string ValidateName(ImmlElement element)
        {
            //if the wanted element name is already in use
            if (_NameToSystemID.ContainsKey(element.Name))
                element.Name = _GetUniqueName(element.Name);

            //if a parent exists, allow it to resolve naming conflicts due to it's complete and up to date list
            if(Parent != null)
                return Parent.ValidateName(element);

            return element.Name;
        }

        /// <summary>
        /// Updates the name to system id lookup dictionary when element names are changed.
        /// </summary>
        private void element_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The cast assumes every Name notification carries PropertyNotificationEventArgs;
            // other args would give a null ev and a NullReferenceException.
            if (e.PropertyName == "Name")
            {
                PropertyNotificationEventArgs ev = e as PropertyNotificationEventArgs;
                string oldName = ev.OldValue as string;
                string newName = ev.NewValue as string;
                // An unnamed element has no map entry to move, so the first naming is skipped.
                if (string.IsNullOrEmpty(oldName))
                    return;

                //if old name was mapped and new is not, or if both were the same id
                if ((_NameToSystemID.ContainsKey(oldName) && !_NameToSystemID.ContainsKey(newName)) || (_NameToSystemID.ContainsKey(oldName) && _NameToSystemID[oldName] == _NameToSystemID[newName]))
                {
                    string id = _NameToSystemID[oldName];
                    _NameToSystemID.Remove(oldName);
                    _NameToSystemID.Add(newName, id);
                }
            }
        }

        /// <summary>
        /// Thread-Safe method of generating a new incremental collection ID.
        /// </summary>
        /// <returns></returns>
        private string _GetUniqueID()
        {
            int newID;
            string returnID;
            lock (_IDLock)
            {
                newID = _CollectionID;
                _CollectionID++;
                // IDs are the collection's own ID, a dot, and a counter, e.g. "abc.0" and "abc.1".
                // Children of nested collections therefore carry their full path.
                returnID = ID + "." + newID.ToString();
            }
            return returnID;
        }

        /// <summary>
        /// Tries the name, then name1, name2 and so on until one is not in this level's map. A null
        /// or empty start name becomes "element".
        /// </summary>
        private string _GetUniqueName(string startName)
        {
            if (string.IsNullOrEmpty(startName))
                startName = "element";

            lock (_InnerNameLock)
            {
                int i = 1;
                string returnName = startName;
                while (_NameToSystemID.ContainsKey(returnName))
                {
                    returnName = startName + i.ToString();
                    i++;
                }

                return returnName;
            }
        }

        /// <summary>
        /// Clears all items from the collection.
        /// </summary>
        public void Clear()
        {
            // The counter resets to 0, so IDs issued after Clear repeat earlier ones.
            _CollectionID = 0;

            // Taken outside the try, so a timed-out acquire reaches the caller and the finally
            // never releases a lock that is not held.
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                _Elements.Clear();
                Elements.Clear();
            }
            catch { }
            finally
            {
                _SyncRoot.ReleaseWriterLock();
            }

             _NameToSystemID.Clear();
            OnElementCollectionChanged(new ImmlCollectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// Removes an element from the collection.
        /// </summary>
        /// <param name="id">Name of the element to remove.</param>
        public void Remove(string id)
        {
            // An unknown ID is ignored silently rather than throwing.
            if (!_Elements.ContainsKey(id))
                return;

            //remove the element from the name lookup table
            _Elements[id].PropertyChanged -= new PropertyChangedEventHandler(element_PropertyChanged);
            if (_NameToSystemID.ContainsKey(_Elements[id].Name))
                _NameToSystemID.Remove(_Elements[id].Name);

            ImmlElement removedElement = _Elements[id];

            try
            {
                _SyncRoot.AcquireWriterLock(_Timeout);
                _Elements.Remove(id);
                Elements.Remove(removedElement);
                _SyncRoot.ReleaseWriterLock();
            }
            catch (Exception exc)
            {
                if (_SyncRoot.IsWriterLockHeld)
                    _SyncRoot.ReleaseWriterLock();
                throw exc;
            }
            OnElementCollectionChanged(new ImmlCollectionChangedEventArgs(System.ComponentModel.CollectionChangeAction.Remove, removedElement));
        }

        /// <summary>
        /// Fetches and returns an element by it's name.
        /// </summary>
        /// <param name="name">Name of the element.</param>
        /// <returns>An object implementing immlElement interface</returns>
        public virtual ImmlElement GetElementByName(string name)
        {
            //if this collection contains the element 
            if (_NameToSystemID.ContainsKey(name))
                return _Elements[_NameToSystemID[name]];
            else //otherwise recurse into this collection
            {
                try
                {
                    _Elements.AcquireReadLock();
                    foreach (ImmlElement el in _Elements.Values)
                    {
                        if (el is ImmlElementCollection)
                        {
                            ImmlElementCollection col = el as ImmlElementCollection;
                            if (col.ContainsName(name))
                                return col.GetElementByName(name);
                        }
                    }
                }
                catch { }
                finally
                {
                    _Elements.ReleaseReadLock();
                }
            }

            throw new ElementNotFoundException(name);
        }

        /// <summary>
        /// Fetches and returns an element by it's system/MelleVex id.
        /// </summary>
        /// <param name="id">The system id.</param>
        /// <returns>An object implementing immlElement interface</returns>
        public virtual ImmlElement GetElementByID(string id)
        {
            #region Check this collection for the element first

            if (_Elements.ContainsKey(id))
                return _Elements[id];
            #endregion

            #region If not found at this collection level, recurse into the collection searching child collections
            ImmlElement foundElement = null;
            try
            {
                AcquireReadLock();
                // The recursion walks this collection and its descendants, and setting Continue to
                // false stops it at the first match.
                Util.RecurseIntoCollection(this, null, (recurseData) =>
                {
                    if (recurseData.ChildElement.ID == id)
                    {
                        foundElement = recurseData.ChildElement;
                        recurseData.Continue = false;
                    }

                });
            }
            catch { }
            finally 
            {
                ReleaseReadLock();
            }

            if (foundElement != null)
                return foundElement;
            #endregion

            throw new ElementNotFoundException(id);
        }

        /// <summary>
        /// Recurses into the current collection and any child collections checking to see if it contains the specified element name.
        /// </summary>
        /// <param name="name">Name of the element to check for.</param>
        /// <returns>True if the name exists in this or any child collections</returns>
        public virtual bool ContainsName(string name)
        {
            // Null or empty names never match, which also keeps unnamed elements (renamed to empty
            // on conflict) from matching.
            if (string.IsNullOrEmpty(name)) return false;

            //recurse into the collection checking for the element
            bool foundElement = false;
            try
            {
                AcquireReadLock();
                Util.RecurseIntoCollection(this, null, (recurseData) =>
                {
                    if (recurseData.ChildElement.Name == name)
                    {
                        foundElement = true;
                        recurseData.Continue = false;
                    }

                });
            }
            catch { }
            finally
            {
                ReleaseReadLock();
            }

            return foundElement;
        }

        /// <summary>
        /// Check to see if the collection contains the element.
        /// </summary>
        /// <param name="id">ID of the element to check for.</param>
        /// <returns>True if the element is in the collection</returns>
        public virtual bool ContainsID(string id)
        {
            if (string.IsNullOrEmpty(id)) return false;

            //first look in this collection
            if (_Elements.ContainsKey(id))
                return true;

            //recurse into the collection checking for the element
            bool foundElement = false;
            // This try has no catch, unlike ContainsName; an exception from the lock or recursion
            // propagates to the caller.
            try 
            {
                AcquireReadLock();
                Util.RecurseIntoCollection(this, null, (recurseData) =>
                {
                    if (recurseData.ChildElement.ID == id)
                    {
                        foundElement = true;
                        recurseData.Continue = false;
                    }

                });
            }
            finally
            {
                ReleaseReadLock();
            }

            return foundElement;
        }

        /// <summary>
        /// Disposes the collection including calling Dispose on any child elements.
        /// </summary>
        public override void Dispose()
        {
            foreach (ImmlElement e in _Elements.Values)
            {
                e.Dispose();
            }
            _Elements.Clear();
        }
    }
}
