using System.Threading;

namespace MelleVex.Data
{
    /// <summary>
    /// Creates the worker threads of the engine.
    /// </summary>
    public static class ThreadFactory
    {
        /// <summary>
        /// Returns an unstarted background thread, so it never keeps the process alive.
        /// </summary>
        public static Thread CreateThread(ThreadStart start)
        {
            Thread thread = new Thread(start);
            thread.IsBackground = true;
            return thread;
        }

        public static bool QueueUserWorkItem(WaitCallback callback)
        {
            return ThreadPool.QueueUserWorkItem(callback);
        }
    }
}
