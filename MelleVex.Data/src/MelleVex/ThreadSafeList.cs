#region Using Directives
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
#endregion <<<<<<<<<<<<<<<<<<<<<<<<>>>>>>>>>>>>>>>>>>

namespace MelleVex
{
    namespace Data
    {
        namespace Collections
        {
            /// <summary>
            /// Simple class based on the List<> class that is thread-safe.
            /// </summary>
            /// <typeparam name="TKey"></typeparam>
            [Serializable()]
            public class ThreadSafeList<TKey> : IEnumerable<TKey>
            {
                // Generic internal list and reader-writer lock class
                private List<TKey> _List;
                /// <summary>
                /// One ReaderWriterLock guards the list: many readers together, or one writer
                /// alone. A wait longer than _Timeout milliseconds throws ApplicationException, and
                /// -1 waits without limit.
                /// </summary>
                private ReaderWriterLock _SyncRoot;
                // The time delay period the thread will wait for access
                private int _Timeout = Timeout.Infinite;
                
                /// <summary>
                /// Creates and initializes an instance of the locking lists
                /// </summary>
                /// <remarks>No timeout period</remarks>
                public ThreadSafeList()
                {
                    _List = new List<TKey>();
                    _SyncRoot = new ReaderWriterLock();
                }

                /// <summary>
                /// Creates and initializes an instance of the locking lists
                /// with a timeout period
                /// </summary>
                /// <param name="timeout"></param>
                /// <remarks>
                /// The timeout must be a greater than 0
                /// or -1 for an infinant wait before reader.
                /// </remarks>
                public ThreadSafeList(int timeout)
                    : this()
                {
                    // The timeout is in milliseconds and applies to every later read and write
                    // lock request.
                    _Timeout = timeout;
                }

                /// <summary>
                /// Creates and initializes an instance of the list from
                /// another list object.
                /// </summary>
                /// <param name="collection"></param>
                /// <remarks>
                /// No timeout period
                /// </remarks>
                public ThreadSafeList(IEnumerable<TKey> collection)
                    : this()
                {
                    // Replaces the empty list made by this() with a copy of the collection, so
                    // later changes to the source do not show here. A null collection throws
                    // ArgumentNullException.
                    _List = new List<TKey>(collection);
                }

                /// <summary>
                /// Acquires a read only lock and returns without releasing
                /// it.  This method can result in a timeout exception.  To prevent
                /// a timeout exception, limit the amount of time the read lock is held.
                /// </summary>
                /// <remarks>Recommended read and write usage:
                /// 1. The lock is held only when necessary.
                /// this is thread-safe for use within a forech loop.
                /// </remarks>
                public void AcquireReadLock()
                {
                    // Every call must be matched by ReleaseReadLock on the same thread. The lock
                    // counts nested acquisitions, so each one needs its own release.
                    _SyncRoot.AcquireReaderLock(_Timeout);
                }

                /// <summary>
                /// Releases the read-only lock
                /// </summary>
                /// <remarks>
                /// This frees other threads to access the class for writing
                /// </remarks>
                public void ReleaseReadLock()
                {
                    // Releasing a read lock this thread does not hold throws ApplicationException.
                    _SyncRoot.ReleaseReaderLock();
                }

                /// <summary>
                /// Adds a thread-safe element to the underlying list
                /// </summary>
                /// <param name="item"></param>
                /// <remarks>This method can result in both a writer 
                /// and timeout exception.</remarks>
                public void Add(TKey item)
                {
                    _SyncRoot.AcquireWriterLock(_Timeout);
                    _List.Add(item);
                    _SyncRoot.ReleaseWriterLock();
                }

                /// <summary>
                /// Removes a thread-safe element from the underlying list
                /// </summary>
                /// <param name="item"></param>
                /// <remarks>This method can result in both a writer 
                /// and timeout exception.</remarks>
                public void Remove(TKey item)
                {
                    _SyncRoot.AcquireWriterLock(_Timeout);
                    // Removes only the first equal element, and does nothing if none is found.
                    _List.Remove(item);
                    _SyncRoot.ReleaseWriterLock();
                }

                /// <summary>
                /// Removes a thread-safe element from the underlying list
                /// at a specified index
                /// </summary>
                /// <param name="index"></param>
                /// <remarks>This method can result in both a writer 
                /// and timeout exception.</remarks>
                public void RemoveAt(int index)
                {
                    // The finally block releases the writer lock even when the index is out of
                    // range and RemoveAt throws ArgumentOutOfRangeException.
                    _SyncRoot.AcquireWriterLock(_Timeout);
                    try
                    {
                        _List.RemoveAt(index);
                    }
                    finally
                    {
                        _SyncRoot.ReleaseWriterLock();
                    }
                }

                /// <summary>
                /// Retrieves the generic enumerator from the underlying
                /// list and does not guarentee thread-safe access.  The user
                /// of this method is responsible for maintaing locks.  The users
                /// should use the provided AcquireReadLock and ReleaseReadLock
                /// methods.
                /// </summary>
                /// <remarks>The thread-safe enumerator is through an
                /// external foreach loop after the read lock has been acquired.</remarks>
                /// <returns>The enumerator class of the underyling list's type</returns>
                public List<TKey>.Enumerator GetEnumerator()
                {
                    // Takes no lock. Hold the read lock for the whole foreach. A write made while
                    // enumerating makes the next MoveNext throw InvalidOperationException.
                    return _List.GetEnumerator();
                }

                /// <summary>
                /// Defines the thread-safe look-up index operator and can result
                /// in a timeout exception.
                /// </summary>
                public TKey this[int index]
                {
                    // Takes no lock, so callers needing a consistent read should hold the read
                    // lock around it.
                    get
                    {
                        return _List[index];
                    }
                    set
                    {
                        // Assigning an index outside 0..Count-1 throws
                        // ArgumentOutOfRangeException, and the finally block still frees the
                        // writer lock.
                        _SyncRoot.AcquireWriterLock(_Timeout);
                        try
                        {
                            _List[index] = value;
                        }
                        finally
                        {
                            _SyncRoot.ReleaseWriterLock();
                        }
                    }
                }

                /// <summary>
                /// Clears this list.
                /// </summary>
                public void Clear()
                {
                    _SyncRoot.AcquireWriterLock(_Timeout);
                    _List.Clear();
                    _SyncRoot.ReleaseWriterLock();
                }

                /// <summary>
                /// Determines the elements count in the underlying list.
                /// </summary>
                public int Count
                {
                    // Read without a lock. The value can be stale as soon as it returns unless the
                    // read lock is held.
                    get { return _List.Count; }
                }

                public bool Contains(TKey value)
                {
                    // Uses the default equality comparer for TKey and takes no lock.
                    return _List.Contains(value);
                }

                #region IEnumerable<TKey> Members

                /// <summary>
                /// Interface callers such as LINQ get the same unlocked enumerator. Wrap them in
                /// AcquireReadLock and ReleaseReadLock.
                /// </summary>
                IEnumerator<TKey> IEnumerable<TKey>.GetEnumerator()
                {
                    return _List.GetEnumerator();
                }

                #endregion

                #region IEnumerable Members

                System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
                {
                    return _List.GetEnumerator();
                }

                #endregion
            }
        }
    }
}
