using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Primitive element: a box, cone, cylinder, plane or sphere of the element's size
    /// </summary>
    public class Primitive : PhysicsElementCollection
    {
        #region Declarations

        protected PrimitiveType _Type;
        protected PrimitiveComplexity _Complexity;

        #endregion

        /// <summary>
        /// Get/Set the primitive shape
        /// </summary>
        public virtual PrimitiveType Type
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
                PrimitiveType oldValue = _Type;

                // set the value
                _Type = value;

                // raise the property changed event
                this.RaisePropertyChanged("Type", oldValue, _Type);
            }
        }

        /// <summary>
        /// Get/Set the tessellation complexity
        /// </summary>
        public virtual PrimitiveComplexity Complexity
        {
            get
            {
                return _Complexity;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Complexity == value)
                    return;

                // store the old value
                PrimitiveComplexity oldValue = _Complexity;

                // set the value
                _Complexity = value;

                // raise the property changed event
                this.RaisePropertyChanged("Complexity", oldValue, _Complexity);
            }
        }
    }
}
