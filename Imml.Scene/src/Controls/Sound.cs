using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Sound element
    /// </summary>
    public class Sound : PositionalElementCollection
    {
        #region Declarations

        protected bool _Enabled;
        protected string _Source;
        protected float _Volume;
        protected bool _Loop;
        protected float _Pitch;
        protected bool _Spatial;
        protected bool _Stream;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Sound()
        {
            _Volume = .5f;
            _Pitch = 1f;
            _Spatial = true;
        }

        /// <summary>
        /// Get/Set whether the sound is enabled
        /// </summary>
        public virtual bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Enabled == value)
                    return;

                // store the old value
                bool oldValue = _Enabled;

                // set the value
                _Enabled = value;

                // raise the property changed event
                this.RaisePropertyChanged("Enabled", oldValue, _Enabled);
            }
        }

        /// <summary>
        /// Get/Set the source of the sound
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
        /// Get/Set the volume (0 to 1)
        /// </summary>
        public virtual float Volume
        {
            get
            {
                return _Volume;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Volume == value)
                    return;

                // store the old value
                float oldValue = _Volume;

                // set the value
                _Volume = value;

                // raise the property changed event
                this.RaisePropertyChanged("Volume", oldValue, _Volume);
            }
        }

        /// <summary>
        /// Get/Set whether the sound loops
        /// </summary>
        public virtual bool Loop
        {
            get
            {
                return _Loop;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Loop == value)
                    return;

                // store the old value
                bool oldValue = _Loop;

                // set the value
                _Loop = value;

                // raise the property changed event
                this.RaisePropertyChanged("Loop", oldValue, _Loop);
            }
        }

        /// <summary>
        /// Get/Set the pitch
        /// </summary>
        public virtual float Pitch
        {
            get
            {
                return _Pitch;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Pitch == value)
                    return;

                // store the old value
                float oldValue = _Pitch;

                // set the value
                _Pitch = value;

                // raise the property changed event
                this.RaisePropertyChanged("Pitch", oldValue, _Pitch);
            }
        }

        /// <summary>
        /// Get/Set whether the sound is placed in 3D space
        /// </summary>
        public virtual bool Spatial
        {
            get
            {
                return _Spatial;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Spatial == value)
                    return;

                // store the old value
                bool oldValue = _Spatial;

                // set the value
                _Spatial = value;

                // raise the property changed event
                this.RaisePropertyChanged("Spatial", oldValue, _Spatial);
            }
        }

        /// <summary>
        /// Get/Set whether the sound is streamed
        /// </summary>
        public virtual bool Stream
        {
            get
            {
                return _Stream;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Stream == value)
                    return;

                // store the old value
                bool oldValue = _Stream;

                // set the value
                _Stream = value;

                // raise the property changed event
                this.RaisePropertyChanged("Stream", oldValue, _Stream);
            }
        }
    }
}
