using System;
using Vallerel;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Data.Collections;

namespace MelleVex.Imml.Scene.Controls
{
    /// <summary>
    /// Represents a Video element in the SDK
    /// </summary>
    public class Video : global::Imml.Scene.Controls.Video, ITriggerable, IParkObject, IVallerelDescribable, IDownloadable
    {

        #region Extended Attributes

        /// <summary>
        /// Determines the length of the video
        /// </summary>
        public TimeSpan Length
        {
            get
            {
                // A failed load or an unset engine reports zero length, and the video engine is
                // not queried.
                if (_ParkEngine == null||this.Failed)
                {
                    return TimeSpan.Zero;
                }
                return _ParkEngine.VideoEngine.GetLength(this);
            }
        }

        /// <summary>
        /// Specifies if video loading was unsuccessful due to codec mismatch. Since this may happen only the first time
        /// a video is loaded, this flag will let the SDK to reload the video if it had previously failed
        /// </summary>
        public bool Failed { get; set; }
        #endregion

        /// <summary>
        /// Initializes a new instance of the Video class.
        /// </summary>
        public Video()
        {
            Triggers = new ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>>();
        }

        #region IParkObject Overrides

        /// <summary>
        /// Returns a string representation of the element
        /// </summary>
        /// <returns>Returns a string representation of the element</returns>
        public override string ToString()
        {
            return (Name + " {" + this.GetType().Name + "}");
        }

        #endregion

        #region Vallerel Implementation

        public Item Item { get; set; }
        #endregion

        #region Implementation of IDownloadable

        private double _DownloadProgress;

        public double DownloadProgress
        {
            get
            {
                return _DownloadProgress;
            }
            set
            {
                //ignore if the same value is by the downloader
                if (_DownloadProgress == value)
                {
                    return;
                }
                _DownloadProgress = value;
                RaisePropertyChanged("DownloadProgress");
            }
        }

        #endregion

        #region IParkObject Members

        private IParkEngine _ParkEngine;
        public void SetParkEngine(IParkEngine parkEngine)
        {
            _ParkEngine = parkEngine;
        }

        #endregion

        #region ITiggerable Members

        public ThreadSafeDictionary<EventType,ThreadSafeList<Trigger>> Triggers { get; set; }

        #endregion

        #region Synchronisation

        /// <summary>
        /// Designed for syncing videos in a stack
        /// </summary>
        public void SynchroniseSeek()
        {
            // Nothing is done if the video failed to load, if no engine is set, or if the video is
            // docked.
            if (Failed || _ParkEngine == null || global::Imml.ImmlHelper.IsDocked(this))
            {
                return;
            }

            // This stores the engine's current seek position into the base class seek field.
            _Seek = _ParkEngine.VideoEngine.GetSeek(this);
        }
        #endregion
    }
}
