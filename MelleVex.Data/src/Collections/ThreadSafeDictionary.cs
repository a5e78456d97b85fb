#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

#endregion

namespace MelleVex.Data.Collections
{
    /// <summary>
    /// This class allows you to program like a normal dictionary
    /// object but will lock when being accessed between threads.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof (ExpandableObjectConverter))]
    public class ThreadSafeDictionary<TKey, TValue> :
        IXmlSerializable, IReflectionHelper, IEnumerable<TValue>, INotifyCollectionChanged, INotifyPropertyChanged
    {
        #region Local Variables

        /// <summary>
        /// Add, Remove, Clear and the indexer take _SyncRoot around their access to this
        /// dictionary. Callers reading through Keys, Values or the enumerator can hold
        /// AcquireReadLock to keep writers out.
        /// </summary>
        protected Dictionary<TKey, TValue> _Dictionary;
        protected ReaderWriterLock _SyncRoot;
        /// <summary>
        /// Milliseconds to wait for the lock. -1 waits without limit. With any other value, a lock
        /// not obtained in time makes ReaderWriterLock throw ApplicationException.
        /// </summary>
        protected int _Timeout = Timeout.Infinite;

        #endregion

        #region Public

        #region Read Lock

        /// <summary>
        /// A flag to show if a read lock has been acquired.
        /// </summary>
        public bool IsReaderLockHeld
        {
            get { return _SyncRoot.IsReaderLockHeld; }
        }

        /// <summary>
        /// Acquires a read lock on this dictionary.
        /// </summary>
        public void AcquireReadLock()
        {
            // Reader locks belong to the calling thread, so ReleaseReadLock has to be called on
            // the same thread, once per acquire.
            _SyncRoot.AcquireReaderLock(_Timeout);
        }

        /// <summary>
        /// Releases a read lock on this dictionary.
        /// </summary>
        public void ReleaseReadLock()
        {
            _SyncRoot.ReleaseReaderLock();
        }

        /// <summary>
        /// Runs a read of the dictionary under the reader lock, and releases the lock even when the
        /// read throws.
        /// </summary>
        protected T _Read<T>(Func<T> read)
        {
            _SyncRoot.AcquireReaderLock(_Timeout);
            try
            {
                return read();
            }
            finally
            {
                _SyncRoot.ReleaseReaderLock();
            }
        }
        #endregion
        #region Construction

        /// <summary>
        /// The constructor which will create the
        /// required classes to handle the locking
        /// </summary>
        public ThreadSafeDictionary()
        {
            _Dictionary = new Dictionary<TKey, TValue>();
            _SyncRoot = new ReaderWriterLock();
        }

        /// <summary>
        /// Constructor that sets the time to wait to acquire a lock.
        /// </summary>
        public ThreadSafeDictionary(int timeout)
            : this()
        {
            _Timeout = timeout;
        }
        #endregion

        #region Add

        /// <summary>
        /// The add method which will handle the locking of the
        /// writing to the dictionary.
        /// </summary>
        public virtual void Add(TKey key, TValue value)
        {
            // The writer lock is released before the notifications, so handlers run without
            // blocking other threads.
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                _Dictionary.Add(key, value);
                _SyncRoot.ReleaseWriterLock();

                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                OnPropertyChanged("Count");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add,
                                                                         new KeyValuePair<TKey, TValue>(key, value)));
            }
            catch (Exception ex)
            {
                // Reached with the lock still held when the key is null or already present. If a
                // handler threw after the release, the lock is not held and is not released twice.
                if(_SyncRoot.IsWriterLockHeld)
                {
                    _SyncRoot.ReleaseWriterLock();
                }
                throw ex;
            }
        }
        #endregion
        #region Remove

        /// <summary>
        /// The remove method which will handle the locking of the
        /// writing to the dictionary.
        /// </summary>
        public virtual void Remove(TKey key)
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                // A missing key throws KeyNotFoundException here, so removing an absent key is an
                // error rather than a no-op.
                TValue v = _Dictionary[key];
                _Dictionary.Remove(key);
                _SyncRoot.ReleaseWriterLock();

                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                OnPropertyChanged("Count");
                // Removal is reported as Reset, so listeners must reload the whole collection
                // rather than drop one item.
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            catch (Exception e)
            {
                if (_SyncRoot.IsWriterLockHeld)
                {
                    _SyncRoot.ReleaseWriterLock();
                }
                throw e;
            }
        }

        #endregion

        #region Index Operator
        /// <summary>
        /// The index operator which provides access to the
        /// dictionary by key.
        /// </summary>        
        public TValue this[TKey index]
        {
            get
            {
                try
                {
                    // The lock is acquired inside the try, so a timed-out acquire leaves nothing
                    // for the catch to release. A missing key throws KeyNotFoundException and the
                    // catch releases the lock.
                    _SyncRoot.AcquireReaderLock(_Timeout);
                    TValue value = _Dictionary[index];
                    _SyncRoot.ReleaseReaderLock();
                    return value;
                }
                catch (Exception ex)
                {
                    if (_SyncRoot.IsReaderLockHeld)
                    {
                        _SyncRoot.ReleaseReaderLock();
                    }
                    throw ex;
                }
            }
            set
            {
                try
                {
                    // Reading the old value first means the setter only replaces existing keys. An
                    // unknown key throws KeyNotFoundException, so new entries must go through Add.
                    _SyncRoot.AcquireWriterLock(_Timeout);
                    KeyValuePair<TKey, TValue> valueOld = new KeyValuePair<TKey, TValue>(index, _Dictionary[index]);
                    _Dictionary[index] = value;
                    _SyncRoot.ReleaseWriterLock();
                    KeyValuePair<TKey, TValue> valueNew = new KeyValuePair<TKey, TValue>(index, value);
                    // Keys and Count cannot change on a replace, so only Values is announced.
                    OnPropertyChanged("Values");
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                                                                             valueOld, valueNew));
                }
                catch (Exception ex)
                {
                    if (_SyncRoot.IsWriterLockHeld)
                    {
                        _SyncRoot.ReleaseWriterLock();
                    }
                    throw ex;
                }
            }
        }
        #endregion

        #region Values

        /// <summary>
        /// The values collection
        /// </summary>
        public Dictionary<TKey, TValue>.ValueCollection Values
        {
            // These are live views of the backing dictionary, not copies. Enumerate them while
            // holding the read lock if other threads may write.
            get { return _Dictionary.Values; }
        }

        /// <summary>
        /// The keys collection
        /// </summary>
        public Dictionary<TKey, TValue>.KeyCollection Keys
        {
            get { return _Dictionary.Keys; }
        }

        #endregion

        #region Clear
        /// <summary>
        /// Clears the collection.
        /// </summary>
        public virtual void Clear()
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                _Dictionary.Clear();

                // Handlers run while the writer lock is still held, so other threads block on the
                // dictionary until they return.
                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                OnPropertyChanged("Count");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            finally
            {
                _SyncRoot.ReleaseWriterLock();
            }
        }
        #endregion
        #region ContainsKey

        /// <summary>
        /// Determines whether a specific key is contained within this collection.
        /// </summary>
        /// <param name="key">The key to search for.</param>
        /// <returns>A value indicating whether the specified key exists.</returns>
        public bool ContainsKey(TKey key)
        {
            // A null key gives false instead of the ArgumentNullException Dictionary would throw.
            // For value-type keys this test is never true.
            if(null == key)
                return false;

            return _Read(() => _Dictionary.ContainsKey(key));
        }
        #endregion
        #region ContainsValue

        /// <summary>
        /// Determines whether a specific value is contained within this collection.
        /// </summary>
        /// <param name="value">The value to search for.</param>
        /// <returns>A value indicating whether the specified value exists.</returns>
        public bool ContainsValue(TValue value)
        {
            // A stored null value is therefore never reported as contained.
            if (null == value)
                return false;
            return _Read(() => _Dictionary.ContainsValue(value));
        }
        #endregion
        #region Count

        /// <summary>
        /// Property to get the count of the dictionary.
        /// </summary>
        public int Count
        {
            get { return _Read(() => _Dictionary.Count); }
        }
        #endregion

        #region GetEnumerator

        /// <summary>
        /// The get enumerator method to allow enumeration of the
        /// required values.
        /// </summary>
        public Dictionary<TKey, TValue>.Enumerator GetEnumerator()
        {
            // Enumerates key/value pairs directly over the backing dictionary. A write from
            // another thread during enumeration throws InvalidOperationException unless the caller
            // holds the read lock.
            return _Dictionary.GetEnumerator();
        }
        #endregion

        #region Delegate

        private delegate void DummyDelegate();

        #endregion

        #region IXmlSerializable Members

        /// <summary>
        /// Gets the XML schema.
        /// </summary>
        public XmlSchema GetSchema()
        {
            // No inline schema, as IXmlSerializable expects of implementers.
            return null;
        }

        /// <summary>
        /// Reads the XML.
        /// </summary>
        /// <param name="reader">The reader.</param>
        public void ReadXml(XmlReader reader)
        {
            // Expects the layout WriteXml produces: item elements, each holding a key element and
            // a value element. Entries go through Add, so a duplicate key throws and every entry
            // raises the change events.
            XmlSerializer keySerializer = new XmlSerializer(typeof (TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof (TValue));

            // Must be read before Read moves past the wrapper. An empty wrapper element has no end
            // tag to consume.
            bool wasEmpty = reader.IsEmptyElement;
            reader.Read();

            if (wasEmpty)
                return;

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                reader.ReadStartElement("item");

                reader.ReadStartElement("key");
                TKey key = (TKey) keySerializer.Deserialize(reader);
                reader.ReadEndElement();

                reader.ReadStartElement("value");
                TValue value = (TValue) valueSerializer.Deserialize(reader);
                reader.ReadEndElement();

                Add(key, value);

                reader.ReadEndElement();
                reader.MoveToContent();
            }
            // Consumes the wrapper's end element.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Writes the XML.
        /// </summary>
        /// <param name="writer">The writer.</param>
        public void WriteXml(XmlWriter writer)
        {
            XmlSerializer keySerializer = new XmlSerializer(typeof (TKey));
            XmlSerializer valueSerializer = new XmlSerializer(typeof (TValue));

            // Writes only the item elements; the enclosing element is opened and closed by the
            // caller.
            foreach (TKey key in this.Keys)
            {
                writer.WriteStartElement("item");

                writer.WriteStartElement("key");
                keySerializer.Serialize(writer, key);
                writer.WriteEndElement();

                writer.WriteStartElement("value");
                TValue value = this[key];
                valueSerializer.Serialize(writer, value);
                writer.WriteEndElement();

                writer.WriteEndElement();
            }
        }

        #endregion

        #region IEnumerable<TValue> Members

        /// <summary>
        /// foreach over the class binds to the public GetEnumerator and yields pairs. Code using
        /// the class as IEnumerable&lt;TValue&gt;, such as LINQ, gets values only.
        /// </summary>
        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return _Dictionary.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic form yields KeyValuePair items, not values.
            return _Dictionary.GetEnumerator();
        }

        #endregion

        #region Events

        #region Collection Changed

        /// <summary>
        /// Event raised when the collection changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Helper to raise the event.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // A handler throwing NotSupportedException, as WPF collection views do for changes
            // made off the dispatcher thread, is ignored. Handlers after it in the invocation list
            // are then not called.
            try
            {
                // Copied to a local so an unsubscribe between the null check and the call cannot
                // leave a null handler.
                NotifyCollectionChangedEventHandler handler = CollectionChanged;
                if (handler != null)
                    handler(this, e);
            }
            catch (NotSupportedException)
            {
            }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Event raised if a property changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Helper to raise the event.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            // Local copy for the same reason as in OnCollectionChanged.
            PropertyChangedEventHandler propChan = PropertyChanged;
            if (propChan != null)
                propChan(this, new PropertyChangedEventArgs(name));
        }
        #endregion

        #endregion

        #region Stuff Implemented

        public void Dispose()
        {
            // After this the instance is unusable: every member that touches _Dictionary throws
            // NullReferenceException.
            _Dictionary.Clear();
            _Dictionary = null;
        }

        public object GetValue(object index)
        {
            // Any failure, such as a missing key or an index that is not a TKey, yields null
            // instead of an exception.
            try
            {
                return this[(TKey)index];
            }
            catch
            {
            }
            return null;
        }
        #endregion

        #endregion
    }
}
