using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Background element
    /// </summary>
    public class Background : ImmlReferrableElementBase
    {
        #region Declarations

        protected string _Source;

        #endregion

        /// <summary>
        /// Get/Set the source of the background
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
    }
}
