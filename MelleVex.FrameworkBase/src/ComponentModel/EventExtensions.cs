using System;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// Extensions to make .NET events used in Asset framework simpler
    /// </summary>
    public static class EventExtensions
    {
        /// <summary>
        /// Raises an object event
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        public static void Raise<T>(this Event<T> handler, object sender, T value)
        {
            // The handler is a parameter copy, so an unsubscribe on another thread cannot null it
            // between the check and the call.
            if (handler != null)
                handler(sender, new TypedEventArgs<T>(value));
        }

        /// <summary>
        /// Raises a standard .NET event carrying one typed value
        /// </summary>
        public static void Raise<T>(this EventHandler<TypedEventArgs<T>> handler, object sender, T value)
        {
            if (handler != null)
                handler(sender, new TypedEventArgs<T>(value));
        }

        /// <summary>
        /// Raises an object event
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public static void Raise<T1, T2>(this Event<T1, T2> handler, object sender, T1 value1, T2 value2)
        {
            if (handler != null)
                handler(sender, new TypedEventArgs<T1, T2>(value1, value2));
        }


        /// <summary>
        /// Protected Raise (errors thrown in handlers are caught)
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="value"></param>
        public static void ProtectedRaise<T>(this Event<T> handler, object sender, T value, Action<Exception> errorHandler)
        {
            if (handler != null)
            {
                // Each subscriber is called on its own, so one throwing handler does not stop the
                // ones after it.
                foreach (Delegate d in handler.GetInvocationList())
                {
                    try
                    {
                        // DynamicInvoke wraps a handler's exception in TargetInvocationException,
                        // which is why the inner exception is unwrapped below.
                        d.DynamicInvoke(sender, new TypedEventArgs<T>(value));
                    }
                    catch (Exception ex)
                    {
                        // Without an errorHandler, handler exceptions are swallowed silently.
                        if (errorHandler != null)
                        {
                            if (ex.InnerException != null)
                                errorHandler(ex.InnerException);
                            else
                                errorHandler(ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Protected Raise (errors thrown in handlers are caught)
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <param name="handler"></param>
        /// <param name="sender"></param>
        /// <param name="value1"></param>
        /// <param name="value2"></param>
        public static void ProtectedRaise<T1, T2>(this Event<T1, T2> handler, object sender, T1 value1, T2 value2, Action<Exception> errorHandler)
        {
            if (handler != null)
            {
                // Same per-subscriber isolation and unwrapping as the one-value overload.
                foreach (Delegate d in handler.GetInvocationList())
                {
                    try
                    {
                        d.DynamicInvoke(sender, new TypedEventArgs<T1, T2>(value1, value2));
                    }
                    catch (Exception ex)
                    {
                        if (errorHandler != null)
                        {
                            if (ex.InnerException != null)
                                errorHandler(ex.InnerException);
                            else
                                errorHandler(ex);
                        }
                    }
                }
            }
        }
    }
}
