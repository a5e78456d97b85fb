using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace MelleVex.Data.Collections
{
    /// <summary>
    /// A sorted list guarded by a reader-writer lock, with a cursor (MoveNext, Current, Reset)
    /// that steps through the entries in key order.
    /// </summary>
    public class ThreadSafeSortedList<TKey, TValue> : IEnumerable<KeyValuePair<TKey, TValue>>
    {
        private SortedList<TKey, TValue> _List;
        private ReaderWriterLock _SyncRoot;
        private int _Timeout = Timeout.Infinite;
        /// <summary>
        /// Index of the cursor: -1 before the first entry, Count after the last.
        /// </summary>
        private int _Position = -1;

        public ThreadSafeSortedList()
        {
            _List = new SortedList<TKey, TValue>();
            _SyncRoot = new ReaderWriterLock();
        }

        public bool ContainsKey(TKey key)
        {
            _SyncRoot.AcquireReaderLock(_Timeout);
            try
            {
                return _List.ContainsKey(key);
            }
            finally
            {
                _SyncRoot.ReleaseReaderLock();
            }
        }

        public void Add(TKey key, TValue value)
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                _List.Add(key, value);
            }
            finally
            {
                _SyncRoot.ReleaseWriterLock();
            }
        }

        public bool Remove(TKey key)
        {
            _SyncRoot.AcquireWriterLock(_Timeout);
            try
            {
                return _List.Remove(key);
            }
            finally
            {
                _SyncRoot.ReleaseWriterLock();
            }
        }

        public TValue this[TKey key]
        {
            get
            {
                _SyncRoot.AcquireReaderLock(_Timeout);
                try
                {
                    return _List[key];
                }
                finally
                {
                    _SyncRoot.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// The entry under the cursor; the default pair (null value) before the first entry and
        /// after the last.
        /// </summary>
        public KeyValuePair<TKey, TValue> Current
        {
            get
            {
                _SyncRoot.AcquireReaderLock(_Timeout);
                try
                {
                    if (_Position < 0 || _Position >= _List.Count)
                        return default(KeyValuePair<TKey, TValue>);
                    return new KeyValuePair<TKey, TValue>(_List.Keys[_Position], _List.Values[_Position]);
                }
                finally
                {
                    _SyncRoot.ReleaseReaderLock();
                }
            }
        }

        /// <summary>
        /// Moves the cursor to the next entry; false once it has passed the last.
        /// </summary>
        public bool MoveNext()
        {
            _SyncRoot.AcquireReaderLock(_Timeout);
            try
            {
                if (_Position < _List.Count)
                    _Position++;
                return _Position < _List.Count;
            }
            finally
            {
                _SyncRoot.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Puts the cursor back before the first entry.
        /// </summary>
        public void Reset()
        {
            _Position = -1;
        }

        /// <summary>
        /// Enumerates a copy of the entries in key order, so the list may change meanwhile.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            _SyncRoot.AcquireReaderLock(_Timeout);
            try
            {
                return new List<KeyValuePair<TKey, TValue>>(_List).GetEnumerator();
            }
            finally
            {
                _SyncRoot.ReleaseReaderLock();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
