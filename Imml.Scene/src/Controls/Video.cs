using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Video element
    /// </summary>
    public class Video : ImmlReferrableElementBase
    {
        #region Declarations

        protected bool _Enabled;
        protected string _Source;
        protected bool _Loop;
        protected TimeSpan _Seek;
        protected bool _Stream;
        protected float _Volume;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Video()
        {
            _Volume = .5f;
        }

        /// <summary>
        /// Get/Set whether the video is enabled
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
        /// Get/Set the source of the video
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
        /// Get/Set whether the video loops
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
        /// Get/Set the seek position
        /// </summary>
        public virtual TimeSpan Seek
        {
            get
            {
                return _Seek;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Seek == value)
                    return;

                // store the old value
                TimeSpan oldValue = _Seek;

                // set the value
                _Seek = value;

                // raise the property changed event
                this.RaisePropertyChanged("Seek", oldValue, _Seek);
            }
        }

        /// <summary>
        /// Get/Set whether the video is streamed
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
    }
}
