using System;
using System.Collections.Generic;
using SlimDX;
using MelleVex.Data;

namespace MelleVex.Common.Transitions
{
    /// <summary>
    /// Moves an element through timed keyframes of its position, rotation and size. Between two
    /// keyframes the value is interpolated linearly; before the first keyframe it runs from the value
    /// the element had at start. A relative keyframe is an offset from that start value.
    /// </summary>
    public class ElementKeyFramer
    {
        #region Fields
        private List<KeyFrame> _Translations;
        private List<KeyFrame> _Rotations;
        private List<KeyFrame> _Sizes;
        private Vector3 _StartPosition;
        private Vector3 _StartRotation;
        private Vector3 _StartSize;
        /// <summary>
        /// Keyframe time reached, in ms. It grows by the real time between updates times Speed.
        /// </summary>
        private double _Elapsed;
        private DateTime _LastUpdate;
        private bool _IsRunning;
        private bool _IsPaused;
        private object _SyncRoot = new object();
        #endregion

        #region Events
        /// <summary>
        /// Raised, while Enabled, each time the last keyframe is reached (every pass when looping).
        /// </summary>
        public event EventHandler<EventArgs> KeyFramesCompleted;
        #endregion

        #region Constructors
        public ElementKeyFramer()
        {
            this._Translations = new List<KeyFrame>();
            this._Rotations = new List<KeyFrame>();
            this._Sizes = new List<KeyFrame>();
            this.Speed = 1;
            this.Enabled = true;
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets whether the keyframes start over after the last one
        /// </summary>
        public bool Loop { get; set; }

        /// <summary>
        /// Gets or sets whether KeyFramesCompleted is raised
        /// </summary>
        public bool Enabled { get; set; }

        /// <summary>
        /// Gets or sets the speed factor: 2 plays the keyframes twice as fast
        /// </summary>
        public float Speed { get; set; }

        /// <summary>
        /// Gets or sets the element moved by the keyframes
        /// </summary>
        public IPositionalElement Element { get; set; }
        #endregion

        #region Public Methods
        public void AddTranslationKeyFrame(int ms, bool relative, Vector3 value)
        {
            this._AddKeyFrame(this._Translations, ms, relative, value);
        }

        public void AddRotationKeyFrame(int ms, bool relative, Vector3 value)
        {
            this._AddKeyFrame(this._Rotations, ms, relative, value);
        }

        public void AddSizeKeyFrame(int ms, bool relative, Vector3 value)
        {
            this._AddKeyFrame(this._Sizes, ms, relative, value);
        }

        /// <summary>
        /// Starts from the first keyframe, or resumes after Pause
        /// </summary>
        public void Start()
        {
            lock (this._SyncRoot)
            {
                if (this._IsPaused)
                {
                    this._IsPaused = false;
                    this._LastUpdate = HighResClock.Now;
                    return;
                }

                if (this.Element != null)
                {
                    this._StartPosition = this.Element.Position;
                    this._StartRotation = this.Element.Rotation;
                    if (this.Element is IVisibleElement)
                    {
                        this._StartSize = (this.Element as IVisibleElement).Size;
                    }
                }
                this._Elapsed = 0;
                this._LastUpdate = HighResClock.Now;
                this._IsPaused = false;
                this._IsRunning = true;
            }
        }

        /// <summary>
        /// Stops; the element stays where it is and the next Start begins again
        /// </summary>
        public void Stop()
        {
            lock (this._SyncRoot)
            {
                this._IsRunning = false;
                this._IsPaused = false;
                this._Elapsed = 0;
            }
        }

        /// <summary>
        /// Holds the keyframes at their current time until Start is called. A Start after Pause
        /// only resumes, so keyframes that had already completed do not run again.
        /// </summary>
        public void Pause()
        {
            lock (this._SyncRoot)
            {
                this._IsPaused = true;
            }
        }

        /// <summary>
        /// Moves the element to where its keyframes are at the current time
        /// </summary>
        public void Update()
        {
            bool completed = false;
            lock (this._SyncRoot)
            {
                if (!this._IsRunning || this._IsPaused || this.Element == null)
                {
                    return;
                }

                DateTime now = HighResClock.Now;
                this._Elapsed += (now - this._LastUpdate).TotalMilliseconds * this.Speed;
                this._LastUpdate = now;

                int duration = Math.Max(_LastTime(this._Translations),
                    Math.Max(_LastTime(this._Rotations), _LastTime(this._Sizes)));
                if (this._Elapsed >= duration)
                {
                    this._Apply(duration);
                    completed = true;
                    if (this.Loop && duration > 0)
                    {
                        this._Elapsed %= duration;
                    }
                    else
                    {
                        this._IsRunning = false;
                    }
                }
                else
                {
                    this._Apply(this._Elapsed);
                }
            }

            EventHandler<EventArgs> handler = this.KeyFramesCompleted;
            if (completed && this.Enabled && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Private Methods
        private void _AddKeyFrame(List<KeyFrame> keyFrames, int ms, bool relative, Vector3 value)
        {
            if (ms < 0)
            {
                throw new ArgumentOutOfRangeException("ms", "A keyframe cannot have a negative time");
            }

            lock (this._SyncRoot)
            {
                int index = keyFrames.FindIndex(k => k.Time >= ms);
                if (index >= 0 && keyFrames[index].Time == ms)
                {
                    throw new ArgumentException("A keyframe already exists at " + ms + " ms");
                }

                KeyFrame keyFrame = new KeyFrame() { Time = ms, Relative = relative, Value = value };
                if (index < 0)
                {
                    keyFrames.Add(keyFrame);
                }
                else
                {
                    keyFrames.Insert(index, keyFrame);
                }
            }
        }

        private static int _LastTime(List<KeyFrame> keyFrames)
        {
            return keyFrames.Count == 0 ? 0 : keyFrames[keyFrames.Count - 1].Time;
        }

        private void _Apply(double time)
        {
            if (this._Translations.Count > 0)
            {
                this.Element.Position = _ValueAt(this._Translations, this._StartPosition, time);
            }
            if (this._Rotations.Count > 0)
            {
                this.Element.Rotation = _ValueAt(this._Rotations, this._StartRotation, time);
            }
            if (this._Sizes.Count > 0 && this.Element is IVisibleElement)
            {
                (this.Element as IVisibleElement).Size = _ValueAt(this._Sizes, this._StartSize, time);
            }
        }

        /// <summary>
        /// The start value stands as a keyframe at time 0 unless one is given there.
        /// </summary>
        private static Vector3 _ValueAt(List<KeyFrame> keyFrames, Vector3 startValue, double time)
        {
            int previousTime = 0;
            Vector3 previousValue = startValue;
            foreach (KeyFrame keyFrame in keyFrames)
            {
                Vector3 value = keyFrame.Relative ? startValue + keyFrame.Value : keyFrame.Value;
                if (time <= keyFrame.Time)
                {
                    if (keyFrame.Time == previousTime)
                    {
                        return value;
                    }
                    float amount = (float)((time - previousTime) / (keyFrame.Time - previousTime));
                    return Vector3.Lerp(previousValue, value, amount);
                }
                previousTime = keyFrame.Time;
                previousValue = value;
            }

            return previousValue;
        }
        #endregion

        #region Nested classes
        private class KeyFrame
        {
            public int Time;
            public bool Relative;
            public Vector3 Value;
        }
        #endregion
    }
}
