using System;
using SlimDX;
using MelleVex.Data;

namespace Imml.Scene.Layout
{
    /// <summary>
    /// Base IMML Dock element: docks its children to the view
    /// </summary>
    public class Dock : ImmlElementCollectionBase
    {
        #region Declarations

        protected HorizontalAlignment _HorizontalAlignment;
        protected VerticalAlignment _VerticalAlignment;
        protected Vector3 _Offset;

        #endregion

        /// <summary>
        /// Get/Set the horizontal alignment
        /// </summary>
        public virtual HorizontalAlignment HorizontalAlignment
        {
            get
            {
                return _HorizontalAlignment;
            }
            set
            {
                // exit if the value hasn't changed
                if (_HorizontalAlignment == value)
                    return;

                // store the old value
                HorizontalAlignment oldValue = _HorizontalAlignment;

                // set the value
                _HorizontalAlignment = value;

                // raise the property changed event
                this.RaisePropertyChanged("HorizontalAlignment", oldValue, _HorizontalAlignment);
            }
        }

        /// <summary>
        /// Get/Set the vertical alignment
        /// </summary>
        public virtual VerticalAlignment VerticalAlignment
        {
            get
            {
                return _VerticalAlignment;
            }
            set
            {
                // exit if the value hasn't changed
                if (_VerticalAlignment == value)
                    return;

                // store the old value
                VerticalAlignment oldValue = _VerticalAlignment;

                // set the value
                _VerticalAlignment = value;

                // raise the property changed event
                this.RaisePropertyChanged("VerticalAlignment", oldValue, _VerticalAlignment);
            }
        }

        /// <summary>
        /// Get/Set the offset from the docked position
        /// </summary>
        public virtual Vector3 Offset
        {
            get
            {
                return _Offset;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Offset == value)
                    return;

                // store the old value
                Vector3 oldValue = _Offset;

                // set the value
                _Offset = value;

                // raise the property changed event
                this.RaisePropertyChanged("Offset", oldValue, _Offset);
            }
        }
    }
}
