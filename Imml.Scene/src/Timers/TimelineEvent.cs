using System;
using MelleVex.Data;

namespace Imml.Scene.Timers
{
    /// <summary>
    /// Base of the events a Timeline holds
    /// </summary>
    public abstract class TimelineEvent : ImmlElementBase
    {
        #region Declarations

        protected TimeSpan _Time;
        protected string _Element;

        #endregion

        /// <summary>
        /// Get/Set the time of the event from the start of the timeline
        /// </summary>
        public virtual TimeSpan Time
        {
            get
            {
                return _Time;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Time == value)
                    return;

                // store the old value
                TimeSpan oldValue = _Time;

                // set the value
                _Time = value;

                // raise the property changed event
                this.RaisePropertyChanged("Time", oldValue, _Time);
            }
        }

        /// <summary>
        /// Get/Set the name of the element the event acts on
        /// </summary>
        public virtual string Element
        {
            get
            {
                return _Element;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Element == value)
                    return;

                // store the old value
                string oldValue = _Element;

                // set the value
                _Element = value;

                // raise the property changed event
                this.RaisePropertyChanged("Element", oldValue, _Element);
            }
        }
    }
}
