using System;
using MelleVex.Data;

namespace Imml.Scene.Layout
{
    /// <summary>
    /// Base IMML Repeater element: repeats its child
    /// </summary>
    public class Repeater : ImmlElementCollectionBase
    {
        #region Declarations

        protected int _Count;

        #endregion

        /// <summary>
        /// Get/Set the number of repeats
        /// </summary>
        public virtual int Count
        {
            get
            {
                return _Count;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Count == value)
                    return;

                // store the old value
                int oldValue = _Count;

                // set the value
                _Count = value;

                // raise the property changed event
                this.RaisePropertyChanged("Count", oldValue, _Count);
            }
        }
    }
}
