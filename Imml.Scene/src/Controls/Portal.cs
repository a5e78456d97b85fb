using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Portal element
    /// </summary>
    public class Portal : PositionalElementCollection
    {
        #region Declarations

        protected PortalType _Type;

        #endregion

        /// <summary>
        /// Get/Set the type of portal
        /// </summary>
        public virtual PortalType Type
        {
            get
            {
                return _Type;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Type == value)
                    return;

                // store the old value
                PortalType oldValue = _Type;

                // set the value
                _Type = value;

                // raise the property changed event
                this.RaisePropertyChanged("Type", oldValue, _Type);
            }
        }
    }
}
