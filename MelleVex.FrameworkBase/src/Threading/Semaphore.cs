/*
 * Counts permits under one lock object: ForceRelease adds a permit and wakes one waiter, and
 * TryAcquire sleeps on the same monitor until a permit is there or its deadline passes.
 */
using System;
using System.Threading;

namespace MelleVex.FrameworkBase.Threading
{
    /// <summary>
    /// Counting semaphore that starts with no permits. ForceRelease adds a permit; TryAcquire takes
    /// one, waiting up to the timeout (a negative timeout waits forever).
    /// </summary>
    [Serializable]
    public class Semaphore
    {
        readonly object _Lock;
        int _Permits;

        public Semaphore()
        {
            _Lock = new object();
            _Permits = 0;
        }

        public void ForceRelease()
        {
            lock (_Lock)
            {
                _Permits++;
                // Pulse wakes only one waiter, which matches the single permit just added.
                Monitor.Pulse(_Lock);
            }
        }

        public bool TryAcquire(TimeSpan timeout)
        {
            lock (_Lock)
            {
                // A negative span, such as Timeout.InfiniteTimeSpan, waits with no deadline.
                if (timeout.Ticks < 0)
                {
                    while (_Permits == 0)
                    {
                        Monitor.Wait(_Lock);
                    }
                }
                else
                {
                    // The deadline is fixed once, so a woken thread that finds the permit already
                    // taken waits again only for the time that is left. A zero timeout returns
                    // false at once when no permit is there.
                    DateTime deadline = DateTime.UtcNow + timeout;
                    while (_Permits == 0)
                    {
                        TimeSpan left = deadline - DateTime.UtcNow;
                        if (left <= TimeSpan.Zero || !Monitor.Wait(_Lock, left))
                        {
                            // A timed-out wait still succeeds if a permit arrived at the last
                            // moment.
                            if (_Permits == 0) return false;
                        }
                    }
                }
                _Permits--;
                return true;
            }
        }
    }
}
