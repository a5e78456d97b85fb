namespace MelleVex.FrameworkBase
{
    using MelleVex.FrameworkBase.ComponentModel;
    using System;
    using System.Threading;

    /// <summary>
    /// A task that raises UpdateRequested on each update and lets other threads block until it is
    /// marked complete.
    /// </summary>
    public class TaskEvent : ISystemTask, IDisposable
    {
        private bool _IsComplete;
        private ISystemScene _SystemScene;
        private object _CompletionLock;

        public event Event<float> UpdateRequested;

        public TaskEvent(ISystemScene systemScene)
        {
            this._SystemScene = systemScene;
            this._CompletionLock = new object();
            // The Guid suffix keeps names unique even when several tasks of the same type exist.
            this.Name = base.GetType().Name + "_" + Guid.NewGuid().ToString();
        }

        public virtual void Dispose()
        {
            // Setting IsComplete already pulses all waiters; the extra Pulse below adds nothing
            // beyond that.
            this.IsComplete = true;
            lock (this._CompletionLock)
            {
                Monitor.Pulse(this._CompletionLock);
            }
        }

        /// <summary>
        /// Blocks the caller until IsComplete becomes true. The loop re-checks the flag after each
        /// wake-up, so a pulse that arrives before the wait starts is not lost.
        /// </summary>
        public void WaitForCompletion()
        {
            lock (this._CompletionLock)
            {
                while (!this.IsComplete)
                {
                    Monitor.Wait(this._CompletionLock);
                }
            }
        }

        /// <summary>
        /// Gets or sets the desired frequency.
        /// </summary>
        /// <value>The desired frequency.</value>
        public int DesiredFrequency { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="MelleVex.FrameworkBase.TaskEvent"/> uses primary thread.
        /// </summary>
        /// <value><c>true</c> if uses primary thread; otherwise, <c>false</c>.</value>
        public bool IsPrimaryThreadOnly { get; set; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="MelleVex.FrameworkBase.TaskEvent"/> is complete.
        /// </summary>
        /// <value><c>true</c> if this instance is complete; otherwise, <c>false</c>.</value>
        public bool IsComplete
        {
            get
            {
                return this._IsComplete;
            }
            // The flag is written outside the lock but pulsed inside it; waiters recheck it under
            // the lock, so a true value is never missed.
            protected set
            {
                this._IsComplete = value;
                // Only a change to true wakes waiters; resetting to false leaves them blocked.
                if (this._IsComplete)
                {
                    lock (this._CompletionLock)
                    {
                        Monitor.PulseAll(this._CompletionLock);
                    }
                }
            }
        }

        /// <summary>
        /// Update the specified timeDelta.
        /// </summary>
        public virtual void Update(float timeDelta)
        {
            // Listeners run on the calling thread before completion is signalled, so waiters wake
            // only after every handler has returned.
            EventExtensions.Raise<float>(this.UpdateRequested, this, timeDelta);
            this.IsComplete = true;
        }

        /// <summary>
        /// Gets the name of this task
        /// </summary>
        /// <value>The name.</value>
        public virtual string Name { get; private set; }

        /// <summary>
        /// The SystemScene that owns this task
        /// </summary>
        /// <value>The system scene.</value>
        public ISystemScene SystemScene
        {
            get
            {
                return this._SystemScene;
            }
        }

        /// <summary>
        /// Gets the type of the system.
        /// </summary>
        /// <value>The type of the system.</value>
        public SystemType SystemType
        {
            get
            {
                // Goes through the scene's system each time, so it throws if the scene passed to
                // the constructor was null.
                return this._SystemScene.System.SystemType;
            }
        }
    }
}
