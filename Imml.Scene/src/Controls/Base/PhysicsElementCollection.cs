using System.Linq;
using MelleVex.Data;
using MelleVex.Data.Collections;



namespace Imml.Scene.Controls.Base
{
	/// <summary>
	/// This is the root class for a Physics element
	/// - It allows an element to be affected by the physics world
	/// </summary>
	public abstract class PhysicsElementCollection : VisibleElementCollection, IPhysicsElement
	{
        #region Declarations

        // private members
        protected RenderMode _RenderMode;

        #endregion

		#region IPhysicsElement Members

		/// <summary>
		/// Get/Set the render mode
		/// </summary>
		public virtual RenderMode RenderMode
        {
			// GET
			get
			{
                // Returns the stored mode; the setter raises an event with the old and new values
                // only when the mode actually changes.
                return _RenderMode;
			} // End Get

            // SET
            set
			{
				// exit if the value hasn't changed
				if(_RenderMode == value)
					return;

				// store the old value
                RenderMode oldValue = _RenderMode; 

                // set the value
					_RenderMode = value;

                // raise the property changed event
                this.RaisePropertyChanged("RenderMode", oldValue, _RenderMode);
			}
		} // end RenderMode

        /// <summary>
        /// Get the data from the physics engine and apply this data to the individual elements; the
        /// base element has no physics engine to read from, so engine-aware elements override this
        /// </summary>
        public virtual void SynchronisePhysicsData()
        {
        }

		/// <summary>
        /// Is the element currently synchronistng physics data? (ie: is the element currently receiving data back from the physics world)
        /// </summary>
        public virtual bool IsSynchronising
        {
            // Only the class and its subclasses can set this; it tells callers whether physics
            // data is currently flowing back into the element.
            get;
            protected set;
        }
        #endregion
	}
}
