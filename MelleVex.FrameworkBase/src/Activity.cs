using System;
using System.Collections.Generic;

using MelleVex.FrameworkBase.Threading;
using System.Linq;

namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// One-shot activity: IsDone can go from false to true once, and each WhenDone callback runs
    /// once with Result.
    /// </summary>
    public class Activity<T> : IActivity<T>
    {
        #region Fields

        bool _IsDone;

        SlimResetEvent _ResetEvent;

        List<Action<T>> _WhenDoneActions;
        bool _IsWaitingForCompletion;

        object _IsDoneLock;
        #endregion

        #region Properties

        /// <summary>
        /// The current message of the process
        /// </summary>
        public string Message
        {
            get;
            set;
        }

        /// <summary>
        /// Denotes if there was an error in the operation and will attempt 
        /// to make the message as usefull as possible
        /// </summary>
        public bool HasError
        {
            get;
            set;
        }
        /// <summary>
        /// Denotes if the activity has finished
        /// </summary>
        public bool IsDone
        {
            get
            {
                bool result;

                lock (_IsDoneLock)
                {
                    result = _IsDone;
                }

                return result;
            }
            set
            {
                lock (_IsDoneLock)
                {
                    // Setting the current value throws, so marking done twice, or setting false on
                    // a fresh activity, both fail.
                    if (_IsDone == value) throw new Exception(string.Format("IsDone is already {0}", _IsDone.ToString()));
                    if (_IsDone == true && value == false) throw new Exception("Activity has already been marked as done and cannot be reused.");
                    _IsDone = value;

                    if (_WhenDoneActions.Any())
                    {
                        // Iterates over a copy because the list is modified inside the loop.
                        Action<T>[] actions = _WhenDoneActions.ToArray();
                        foreach (Action<T> action in actions)
                        {
                            // A callback's exception is ignored so the remaining callbacks still
                            // run. Each callback is removed once it has run.
                            try
                            {
                                // Result is read at the moment of completion, so assign Result
                                // before setting IsDone.
                                action(Result);
                            }
                            catch { }
                            _WhenDoneActions.Remove(action);
                        }
                    }

                    // Signals the event only when a waiter has announced itself. Cancel signals it
                    // unconditionally.
                    if (_IsWaitingForCompletion)
                    {
                        _ResetEvent.Set();
                    }
                }
            }
        }

        /// <summary>
        /// Denotes if the activity has been cancelled
        /// </summary>
        public bool IsCancelled
        {
            get;
            private set;
        }

        /// <summary>
        /// The result of the activity
        /// </summary>
        public T Result
        {
            get;
            set;
        }
        #endregion

        #region Constructors
        public Activity()
        {
            // Waiters re-check the signal every 200 ms.
            this._ResetEvent = new SlimResetEvent(200);
            this._IsDoneLock = new object();
            this._WhenDoneActions = new List<Action<T>>();
        }
        #endregion

        #region Functions
        /// <summary>
        /// Cancels the activity and notifies waiting threads
        /// </summary>
        public void Cancel()
        {
            IsCancelled = true;

            lock (_IsDoneLock)
            {
                // The lock is re-entrant on the same thread, so the IsDone setter can take it
                // again here. An already finished activity keeps IsDone, but its Message still
                // changes.
                if (!IsDone) IsDone = true;
            }

            Message = "Activity cancelled";

            _ResetEvent.Set();
        }

        public void WhenDone(Action<T> action)
        {
            lock (_IsDoneLock)
            {
                if (IsDone)
                {
                    // If already done, the action runs at once, on the caller's thread, while the
                    // lock is held.
                    action(Result);
                }
                else
                {
                    _WhenDoneActions.Add(action);
                }
            }
        }

        public void WaitForCompletion()
        {
            // Returns at once if already done. Otherwise it blocks until the event is signalled.
            // The check and the flag share the setter's lock, so the setter sees the waiter.
            lock (_IsDoneLock)
            {
                if (_IsDone) return;
                _IsWaitingForCompletion = true;
            }
            _ResetEvent.Wait();
        }

        #endregion

    }
}
