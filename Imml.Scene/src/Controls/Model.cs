using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Model element: a mesh loaded from a source, with an optional animation
    /// </summary>
    public class Model : PhysicsElementCollection
    {
        #region Declarations

        protected string _Source;
        protected string _Animation;
        protected bool _LoopAnimation;

        #endregion

        /// <summary>
        /// Get/Set the source of the mesh
        /// </summary>
        public virtual string Source
        {
            get
            {
                return _Source;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Source == value)
                    return;

                // store the old value
                string oldValue = _Source;

                // set the value
                _Source = value;

                // raise the property changed event
                this.RaisePropertyChanged("Source", oldValue, _Source);
            }
        }

        /// <summary>
        /// Get/Set the name of the animation to play
        /// </summary>
        public virtual string Animation
        {
            get
            {
                return _Animation;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Animation == value)
                    return;

                // store the old value
                string oldValue = _Animation;

                // set the value
                _Animation = value;

                // raise the property changed event
                this.RaisePropertyChanged("Animation", oldValue, _Animation);
            }
        }

        /// <summary>
        /// Get/Set whether the animation loops
        /// </summary>
        public virtual bool LoopAnimation
        {
            get
            {
                return _LoopAnimation;
            }
            set
            {
                // exit if the value hasn't changed
                if (_LoopAnimation == value)
                    return;

                // store the old value
                bool oldValue = _LoopAnimation;

                // set the value
                _LoopAnimation = value;

                // raise the property changed event
                this.RaisePropertyChanged("LoopAnimation", oldValue, _LoopAnimation);
            }
        }
    }
}
