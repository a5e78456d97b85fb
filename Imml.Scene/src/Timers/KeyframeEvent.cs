using System;
using SlimDX;
using MelleVex.Data;

namespace Imml.Scene.Timers
{
    /// <summary>
    /// A keyframe of an element's position, rotation or size
    /// </summary>
    public class KeyframeEvent : TimelineEvent
    {
        #region Declarations

        protected KeyFrameType _Target;
        protected bool _Relative;
        protected Vector3 _Value;

        #endregion

        /// <summary>
        /// Get/Set what the keyframe moves
        /// </summary>
        public virtual KeyFrameType Target
        {
            get
            {
                return _Target;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Target == value)
                    return;

                // store the old value
                KeyFrameType oldValue = _Target;

                // set the value
                _Target = value;

                // raise the property changed event
                this.RaisePropertyChanged("Target", oldValue, _Target);
            }
        }

        /// <summary>
        /// Get/Set whether the value is relative to the element
        /// </summary>
        public virtual bool Relative
        {
            get
            {
                return _Relative;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Relative == value)
                    return;

                // store the old value
                bool oldValue = _Relative;

                // set the value
                _Relative = value;

                // raise the property changed event
                this.RaisePropertyChanged("Relative", oldValue, _Relative);
            }
        }

        /// <summary>
        /// Get/Set the keyframe value
        /// </summary>
        public virtual Vector3 Value
        {
            get
            {
                return _Value;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Value == value)
                    return;

                // store the old value
                Vector3 oldValue = _Value;

                // set the value
                _Value = value;

                // raise the property changed event
                this.RaisePropertyChanged("Value", oldValue, _Value);
            }
        }
    }
}
