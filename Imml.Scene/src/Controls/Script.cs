using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Script element
    /// </summary>
    public class Script : ImmlReferrableElementBase
    {
        #region Declarations

        protected string _Source;
        protected string _Payload;

        #endregion

        /// <summary>
        /// Get/Set the source of the script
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
        /// Get/Set the script text
        /// </summary>
        public virtual string Payload
        {
            get
            {
                return _Payload;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Payload == value)
                    return;

                // store the old value
                string oldValue = _Payload;

                // set the value
                _Payload = value;

                // raise the property changed event
                this.RaisePropertyChanged("Payload", oldValue, _Payload);
            }
        }
    }
}
