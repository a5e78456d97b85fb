#region Using Directives

using System;
using System.Collections.Generic;
using System.Collections.Specialized;

#endregion

namespace MelleVex.Data.Collections
{
    /// <summary>
    /// Keeps a reverse map from value to key, so values must be unique and non-null, just as keys
    /// are.
    /// </summary>
    public class TwoWayThreadSafeDictionary<TKey, TValue> : ThreadSafeDictionary<TKey, TValue>
    {
        #region Local Variables
        /// <summary>
        /// Updated together with the base dictionary by this class's Add, Remove and Clear.
        /// </summary>
        Dictionary<TValue, TKey> _BiDict;
        #endregion

        #region Constructors
        /// <summary>
        /// The base constructor runs first and creates the forward dictionary and the lock. The
        /// timeout stays -1.
        /// </summary>
        public TwoWayThreadSafeDictionary()
        {
            _BiDict = new Dictionary<TValue, TKey>();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Confirms if the collection contains a given value.
        /// </summary>
        public new bool ContainsValue(TValue value)
        {
            return _Read(() => _BiDict.ContainsKey(value));
        }

        /// <summary>
        /// Gets a key based upon a value.
        /// </summary>
        public TKey GetKey(TValue value)
        {
            // An unknown value throws KeyNotFoundException.
            return _Read(() => _BiDict[value]);
        }

        #region Add

        /// <summary>
        /// The add method which will handle the locking of the
        /// writing to the dictionary
        /// </summary>
        public override void Add(TKey key, TValue value)
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                // A taken value is refused before either map changes, as _Dictionary.Add refuses a
                // taken key.
                if (_BiDict.ContainsKey(value))
                    throw new ArgumentException("An item with the same value has already been added.");
                _Dictionary.Add(key, value);
                _BiDict.Add(value, key);
                _SyncRoot.ReleaseWriterLock();

                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                OnPropertyChanged("Count");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value)));
            }
            catch (Exception)
            {
                if (_SyncRoot.IsWriterLockHeld)
                {
                    _SyncRoot.ReleaseWriterLock();
                }
                throw;
            }
        }
        #endregion
        #region Remove

        /// <summary>
        /// The remove method which will handle the locking of the
        /// writing to the dictionary.
        /// </summary>
        public override void Remove(TKey key)
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                // A missing key throws here before either map changes. The catch below swallows
                // it, so removing an absent key is a silent no-op.
                TValue value = _Dictionary[key];
                _BiDict.Remove(value);
                _Dictionary.Remove(key);
                _SyncRoot.ReleaseWriterLock();

                OnPropertyChanged("Keys");
                OnPropertyChanged("Values");
                OnPropertyChanged("Count");
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            catch (Exception)
            {
                if (_SyncRoot.IsWriterLockHeld)
                {
                    _SyncRoot.ReleaseWriterLock();
                }
            }
        }

        #endregion

        /// <summary>
        /// Clears both maps.
        /// </summary>
        public override void Clear()
        {
            // The reverse map is emptied first, under the same writer lock, so a handler that
            // throws from base.Clear cannot leave it behind.
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                _BiDict.Clear();
                base.Clear();
            }
            finally
            {
                _SyncRoot.ReleaseWriterLock();
            }
        }
        #endregion
    }
}
