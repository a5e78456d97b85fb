using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Text element: text placed in the scene
    /// </summary>
    public class Text : PositionalElementCollection
    {
        #region Declarations

        protected string _Value;
        protected string _Font;
        protected float _Size;
        protected RGB _Colour;
        protected float _Opacity;
        protected bool _Bold;
        protected bool _Italic;
        protected bool _Underline;
        protected bool _Billboard;
        protected bool _Visible;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Text()
        {
            _Opacity = 1f;
            _Visible = true;
        }

        /// <summary>
        /// Get/Set the text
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

        /// <summary>
        /// Get/Set the font name
        /// </summary>
        public virtual string Font
        {
            get
            {
                return _Font;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Font == value)
                    return;

                // store the old value
                string oldValue = _Font;

                // set the value
                _Font = value;

                // raise the property changed event
                this.RaisePropertyChanged("Font", oldValue, _Font);
            }
        }

        /// <summary>
        /// Get/Set the font size
        /// </summary>
        public virtual float Size
        {
            get
            {
                return _Size;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Size == value)
                    return;

                // store the old value
                float oldValue = _Size;

                // set the value
                _Size = value;

                // raise the property changed event
                this.RaisePropertyChanged("Size", oldValue, _Size);
            }
        }

        /// <summary>
        /// Get/Set the colour
        /// </summary>
        public virtual RGB Colour
        {
            get
            {
                return _Colour;
            }
            set
            {
                // exit if the value hasn't changed
                if (object.Equals(_Colour, value))
                    return;

                // store the old value
                RGB oldValue = _Colour;

                // set the value
                _Colour = value;

                // raise the property changed event
                this.RaisePropertyChanged("Colour", oldValue, _Colour);
            }
        }

        /// <summary>
        /// Get/Set the opacity (0 to 1)
        /// </summary>
        public virtual float Opacity
        {
            get
            {
                return _Opacity;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Opacity == value)
                    return;

                // store the old value
                float oldValue = _Opacity;

                // set the value
                _Opacity = value;

                // raise the property changed event
                this.RaisePropertyChanged("Opacity", oldValue, _Opacity);
            }
        }

        /// <summary>
        /// Get/Set whether the text is bold
        /// </summary>
        public virtual bool Bold
        {
            get
            {
                return _Bold;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Bold == value)
                    return;

                // store the old value
                bool oldValue = _Bold;

                // set the value
                _Bold = value;

                // raise the property changed event
                this.RaisePropertyChanged("Bold", oldValue, _Bold);
            }
        }

        /// <summary>
        /// Get/Set whether the text is italic
        /// </summary>
        public virtual bool Italic
        {
            get
            {
                return _Italic;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Italic == value)
                    return;

                // store the old value
                bool oldValue = _Italic;

                // set the value
                _Italic = value;

                // raise the property changed event
                this.RaisePropertyChanged("Italic", oldValue, _Italic);
            }
        }

        /// <summary>
        /// Get/Set whether the text is underlined
        /// </summary>
        public virtual bool Underline
        {
            get
            {
                return _Underline;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Underline == value)
                    return;

                // store the old value
                bool oldValue = _Underline;

                // set the value
                _Underline = value;

                // raise the property changed event
                this.RaisePropertyChanged("Underline", oldValue, _Underline);
            }
        }

        /// <summary>
        /// Get/Set whether the text always faces the camera
        /// </summary>
        public virtual bool Billboard
        {
            get
            {
                return _Billboard;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Billboard == value)
                    return;

                // store the old value
                bool oldValue = _Billboard;

                // set the value
                _Billboard = value;

                // raise the property changed event
                this.RaisePropertyChanged("Billboard", oldValue, _Billboard);
            }
        }

        /// <summary>
        /// Get/Set whether the text is visible
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _Visible;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Visible == value)
                    return;

                // store the old value
                bool oldValue = _Visible;

                // set the value
                _Visible = value;

                // raise the property changed event
                this.RaisePropertyChanged("Visible", oldValue, _Visible);
            }
        }
    }
}
