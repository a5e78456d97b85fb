using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Widget element: a packaged set of elements loaded from a source
    /// </summary>
    public class Widget : VisibleElementCollection
    {
        #region Declarations

        protected string _Source;

        #endregion

        /// <summary>
        /// Get/Set the source of the widget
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
