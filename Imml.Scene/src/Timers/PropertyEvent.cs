using System;
using MelleVex.Data;

namespace Imml.Scene.Timers
{
    /// <summary>
    /// Sets a property of an element at its time
    /// </summary>
    public class PropertyEvent : TimelineEvent
    {
        #region Declarations

        protected string _Target;
        protected string _Value;

        #endregion

        /// <summary>
        /// Get/Set the property path on the element
        /// </summary>
        public virtual string Target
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
                string oldValue = _Target;

                // set the value
                _Target = value;

                // raise the property changed event
                this.RaisePropertyChanged("Target", oldValue, _Target);
            }
        }

        /// <summary>
        /// Get/Set the value to set
        /// </summary>
        public virtual string Value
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
                string oldValue = _Value;

                // set the value
                _Value = value;

                // raise the property changed event
                this.RaisePropertyChanged("Value", oldValue, _Value);
            }
        }
    }
}
