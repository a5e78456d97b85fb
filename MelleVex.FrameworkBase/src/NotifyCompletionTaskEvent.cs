using System;
using MelleVex.FrameworkBase.ComponentModel;

namespace MelleVex.FrameworkBase
{
    /// <summary>
    /// A task whose completion other threads can wait on. IsComplete is set by SetComplete or by
    /// Dispose, and both wake every waiter.
    /// </summary>
    public abstract class NotifyCompletionTaskEvent : ISystemTask, IDisposable
    {
        private ISystemScene _SystemScene;
        private object _CompletionLock;

        public event MelleVex.FrameworkBase.ComponentModel.Event<bool> Completed;

        public abstract void Update( float timeDelta );	
	
        /// <summary>
        /// Is true when task is complete
        /// </summary>
        public bool IsComplete { get; private set; }

        public NotifyCompletionTaskEvent( ISystemScene systemScene )
        {
            _SystemScene = systemScene;
            _CompletionLock = new object( );
            // A GUID suffix keeps names unique across many instances of the same subclass.
            this.Name = this.GetType().Name + "_" + Guid.NewGuid().ToString();
        }


		/// <summary>
		/// Called from another thread to wait for completion if IsComplete is false.  Releases the calling thread if IsComplete == true or when this marks itself as completed.  This is useful for assets or other resources that will load and another asset must wait until this marks itself done before using that other asset.
		/// </summary>
        public void WaitForCompletion()
        {
            lock( _CompletionLock )
            {
                // The loop checks IsComplete again after each wake, so a pulse that comes while
                // the flag is still false does not release the waiter.
                while( !IsComplete )
                {
                    System.Threading.Monitor.Wait( _CompletionLock );
                }
            }
        }

		/// <summary>
		/// Informs the task scheduler that this componentis complete.
		/// </summary>
        protected void SetComplete( bool success )
        {
            // The flag is set before the pulse, so waiters woken by it see IsComplete as true and
            // leave the loop. Completed handlers run while holding _CompletionLock.
            IsComplete = true;
            lock( _CompletionLock )
            {
                System.Threading.Monitor.PulseAll( _CompletionLock );
                Completed.Raise(this, success);
            }
        }

        public int DesiredFrequency { get; set; }
        public bool IsPrimaryThreadOnly { get; set; }
        public virtual string Name
        {
            get;
            private set;
        }
        public ISystemScene SystemScene { 
            get
            {
                return _SystemScene;
            } 
        }
        public SystemType SystemType
        {
            get
            {
                return _SystemScene.System.SystemType;
            }
        }

		/// <summary>
		/// Dispose this resource
		/// If you extend this class and add a dispose mechanism, call IDisposable.Dispose at the end of your custom dispose for more robustness in the dispose routine
		/// </summary>
        public virtual void Dispose()
        {
            // This releases waiters even if SetComplete was never called, but Completed is not
            // raised.
            IsComplete = true;
            lock( _CompletionLock )
            {
                // simply sends a wake up alert in case someone is waiting since we are done so they
                // will release
                System.Threading.Monitor.PulseAll( _CompletionLock );
            }
        }
    }
}
