using System.Threading;

namespace MelleVex.FrameworkBase.Threading
{
    /// <summary>
    /// Provides an ill-defined signaling class that has the same concepts as a .NET 3.5 reset event, but with a bit of
    /// ill-defined properties to be used over framework 3.5 compiled code.
    /// </summary>
    public class SlimResetEvent
    {
        /// <summary>
        /// Once Set, it stays set, since nothing resets it. Every later Wait returns immediately.
        /// </summary>
        object _Lock;
        bool _IsSet;
        public int WaitTime
        {
            get;
            private set;
        }

        public SlimResetEvent(int waitTime)
        {
            _Lock = new object();
            _IsSet = false;
            WaitTime = waitTime;
        }

        public void Wait()
        {
            lock (_Lock)
            {
                while (!_IsSet)
                {
                    // Wakes at least every WaitTime ms to re-check the flag. The loop also absorbs
                    // spurious wakeups.
                    Monitor.Wait(_Lock, WaitTime);
                }
            }
        }

        public void Set()
        {
            lock (_Lock)
            {
                _IsSet = true;
                // PulseAll releases every waiting thread, not just one.
                Monitor.PulseAll(_Lock);
            }
        }
    }
}
