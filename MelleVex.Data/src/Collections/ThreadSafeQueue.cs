using System.Collections.Generic;
using System.Threading;

namespace MelleVex.Data.Collections
{
  /// <summary>
  /// A queue class to allow locking between threads.
  /// </summary>
  public class ThreadSafeQueue<TKey>
  {
    #region Local Variables
    /// <summary>
    /// Enqueue and Dequeue both take the writer lock, since each changes the queue.
    /// </summary>
    private readonly Queue<TKey> _Queue;
    private readonly ReaderWriterLock _SyncRoot;
    #endregion

    #region Read Lock

    /// <summary>
    /// Acquires a read lock on this queue.
    /// </summary>
    public void AcquireReadLock()
    {
      // Holding the read lock blocks Enqueue and Dequeue on other threads until ReleaseReadLock
      // runs on this thread.
      _SyncRoot.AcquireReaderLock(_Timeout);
    }

    /// <summary>
    /// Releases a read lock on this queue.
    /// </summary>
    public void ReleaseReadLock()
    {
      _SyncRoot.ReleaseReaderLock();
    }
    #endregion

    /// <summary>
    /// Time to wait for thread lock to be freed.
    /// </summary>
    private int _Timeout = Timeout.Infinite;

    #region Constructor
    /// <summary>
    /// The constructor which will create the
    /// required classes to handle the locking.
    /// </summary>
    public ThreadSafeQueue()
    {
      _Queue = new Queue<TKey>();
      _SyncRoot = new ReaderWriterLock();
    }

    /// <summary>
    /// Constructor that sets the time to wait to acquire a lock.
    /// </summary>
    public ThreadSafeQueue(int timeout)
        : this()
    {
      _Timeout = timeout;
    }
    #endregion

    #region Properties

    /// <summary>
    /// Count of elements in the queue.
    /// </summary>
    public int Count
    {
      // Read without the lock, so the value may already be stale. A Dequeue after seeing a
      // non-zero Count can still find the queue empty if another thread dequeued first.
      get { return _Queue.Count; }
    }
    #endregion

    #region Methods
    /// <summary>
    /// Adds an element to the queue.
    /// </summary>
    /// <param name="element">Element to add.</param>
    public void Enqueue(TKey element)
    {
      // With the default -1 this waits without limit. Otherwise a lock not obtained in time throws
      // ApplicationException.
      _SyncRoot.AcquireWriterLock(_Timeout);
      _Queue.Enqueue(element);
      _SyncRoot.ReleaseWriterLock();
    }

    /// <summary>
    /// Pops an element off the queue.
    /// </summary>
    /// <returns>The element on the top of the queue.</returns>
    public TKey Dequeue()
    {
      _SyncRoot.AcquireWriterLock(_Timeout);
      // An empty queue throws InvalidOperationException here; the lock is released all the same.
      try
      {
        return _Queue.Dequeue();
      }
      finally
      {
        _SyncRoot.ReleaseWriterLock();
      }
    }
    #endregion
  }
}
