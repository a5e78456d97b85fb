using System;
using MelleVex.Data;

namespace Imml.Scene.Timers
{
    /// <summary>
    /// Base IMML Timeline element: holds timeline events
    /// </summary>
    public class Timeline : ImmlElementCollectionBase
    {
        #region Declarations

        protected bool _Enabled;
        protected bool _Loop;
        protected float _Speed;
        protected bool _AutoTween;

        #endregion

        /// <summary>
        /// Get/Set whether the timeline is running
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Enabled == value)
                    return;

                // store the old value
                bool oldValue = _Enabled;

                // set the value
                _Enabled = value;

                // raise the property changed event
                this.RaisePropertyChanged("Enabled", oldValue, _Enabled);
            }
        }

        /// <summary>
        /// Get/Set whether the timeline loops
        /// </summary>
        public virtual bool Loop
        {
            get
            {
                return _Loop;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Loop == value)
                    return;

                // store the old value
                bool oldValue = _Loop;

                // set the value
                _Loop = value;

                // raise the property changed event
                this.RaisePropertyChanged("Loop", oldValue, _Loop);
            }
        }

        /// <summary>
        /// Get/Set the speed factor
        /// </summary>
        public virtual float Speed
        {
            get
            {
                return _Speed;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Speed == value)
                    return;

                // store the old value
                float oldValue = _Speed;

                // set the value
                _Speed = value;

                // raise the property changed event
                this.RaisePropertyChanged("Speed", oldValue, _Speed);
            }
        }

        /// <summary>
        /// Get/Set whether property events are tweened
        /// </summary>
        public virtual bool AutoTween
        {
            get
            {
                return _AutoTween;
            }
            set
            {
                // exit if the value hasn't changed
                if (_AutoTween == value)
                    return;

                // store the old value
                bool oldValue = _AutoTween;

                // set the value
                _AutoTween = value;

                // raise the property changed event
                this.RaisePropertyChanged("AutoTween", oldValue, _AutoTween);
            }
        }
    }
}
