/*
 * Unbounded queue or stack shared between threads: Offer appends under _Lock and then releases one
 * permit on _TakeSemaphore, while Poll acquires a permit before removing an element under the same
 * lock. Only Offer releases and only Poll acquires, so permits and elements are added and taken in
 * pairs. Type picks the end Poll removes from: the head for Fifo, the tail for Lifo.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace MelleVex.FrameworkBase.Threading.Collections
{
    [Serializable]
    public class UnBoundedChannel<T> : IChannel<T>
    {
        protected readonly LinkedList<T> _List;
        protected readonly Semaphore _TakeSemaphore;
        protected readonly object _Lock;

        public UnBoundedChannel(ChannelType type)
        {
            this._Lock = new object();
            this._List = new LinkedList<T>();
            this._TakeSemaphore = new Semaphore();
            Type = type;
        }

        // Put toPut into this channel
        // if this blocks and is interrupted, this does not throw an exception,
        // this will block forever
        // ONLY non-blocking for unbounded channels
        public void Put(T toPut)
        {
            Offer(toPut, new TimeSpan(-1L));
        }

        public bool Offer(T toPut, TimeSpan timeout)
        {
            // Never waits and always returns true; timeout is unused because the list has no
            // limit.
            lock (this._Lock)
            {
                this._List.AddLast(toPut);
            }

            // Released after the lock is left, by which time the element is already in the list
            // for the taker this permit admits.
            this._TakeSemaphore.ForceRelease();
            return true;
        }

        public T Take()
        {
            T item;

            // Passes a negative TimeSpan, as Put does, and returns default(T) when Poll reports
            // false.
            Poll(out item, new TimeSpan(-1L));
            return item;
        }

        public bool Poll(out T data, TimeSpan timeout)
        {
            bool ok = false;
            data = default(T);

            bool wasInterrupted = false;

            // Without a permit the list is not touched, and false is returned with data left at
            // default(T).
            if (this._TakeSemaphore.TryAcquire(timeout))
            {
                while (true)
                {
                    // Entering the lock can throw ThreadInterruptedException while waiting; the
                    // permit is already taken, so the loop retries instead of leaving an element
                    // with no permit, then calls Interrupt so the thread's next blocking call
                    // still sees the interrupt.
                    try
                    {

                        lock (this._Lock)
                        {
                            ok = true;
                            // Type is read at removal time, so changing it while elements are
                            // queued switches which end the next Poll uses.
                            if (Type == ChannelType.Lifo)
                            {
                                data = this._List.Last.Value;
                                this._List.RemoveLast();
                            }
                            else
                            {
                                data = this._List.First.Value;
                                this._List.RemoveFirst();
                            }
                        }

                        if (wasInterrupted)
                        {
                            Thread.CurrentThread.Interrupt();
                        }
                        break;
                    }
                    catch (ThreadInterruptedException)
                    {
                        wasInterrupted = true;
                    }
                }
            }

            return ok;
        }

        // Current number of elements in the collection
        public int Count
        {
            get
            {
                int count;
                lock (this._Lock)
                {
                    count = this._List.Count;
                }
                return count;
            }
        }

        // Maximum size of the collection
        // ONLY useful for bounded channels
        public int Size
        {
            get
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Reads the list under _Lock, so the copy is one consistent snapshot.
        /// </summary>
        public T[] Copy()
        {
            lock (this._Lock)
            {
                var array = new T[this._List.Count];
                // Copies head to tail, which is put order whatever Type is; with Lifo, successive
                // Takes return the array's elements from last to first.
                this._List.CopyTo(array, 0);

                return array;
            }
        }


        public ChannelType Type
        {
            get;
            set;
        }
    }
}
