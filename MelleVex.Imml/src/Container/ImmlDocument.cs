/*
 * The root of an IMML scene: it holds document-wide settings as change-notifying properties and
 * reads and writes itself as IMML text through ImmlReader and ImmlWriter. Each setter compares
 * with the stored value, returns if unchanged, and otherwise stores the new value and raises a
 * change that carries both old and new values. Reading and writing go through the collection
 * overloads, so the IMML root carries these values and the child elements nest under it.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using Imml.Scene;
using MelleVex.Data;
using MelleVex.Imml.IO;

namespace MelleVex.Imml.Container
{
    /// <summary>
    /// The root of an IMML document: its values are those of the IMML element, its elements the
    /// elements nested in it.
    /// </summary>
    public class ImmlDocument : ImmlElementCollection, IImmlDocument
    {
        /// <summary>
        /// Backing fields; their values only change through the setters below, so every change is
        /// reported.
        /// </summary>
        private string _Address;
        private string _Camera;
        private string _Portal;
        private float _PhysicsSpeed;
        private float _SoundSpeed;
        private float _AnimationSpeed;
        private Vector3 _Gravity;
        private RGB _GlobalIllumination;
        private string _Background;
        private string _Author;
        private string _Description;

        /// <summary>
        /// Speeds start at 1 and illumination at #4c4c4c; strings stay null and gravity stays zero.
        /// ImmlWriter leaves out null and empty values, so unset strings never appear as
        /// attributes.
        /// </summary>
        public ImmlDocument()
        {
            _PhysicsSpeed = 1f;
            _SoundSpeed = 1f;
            _AnimationSpeed = 1f;
            _GlobalIllumination = new RGB("#4c4c4c");
            Tags = new List<string>();
        }

        public Uri HostUri { get; set; }

        public List<string> Tags { get; set; }

        public string Address
        {
            get { return _Address; }
            set
            {
                // Returning on equal values keeps a repeated assignment from raising a change,
                // which listeners would otherwise see as an edit.
                if (_Address == value)
                    return;
                // The old value is taken before the field is overwritten, so the change reports
                // both sides.
                string oldValue = _Address;
                _Address = value;
                RaisePropertyChanged("Address", oldValue, _Address);
            }
        }

        public string Camera
        {
            get { return _Camera; }
            set
            {
                if (_Camera == value)
                    return;
                string oldValue = _Camera;
                _Camera = value;
                RaisePropertyChanged("Camera", oldValue, _Camera);
            }
        }

        public string Portal
        {
            get { return _Portal; }
            set
            {
                if (_Portal == value)
                    return;
                string oldValue = _Portal;
                _Portal = value;
                RaisePropertyChanged("Portal", oldValue, _Portal);
            }
        }

        public float PhysicsSpeed
        {
            get { return _PhysicsSpeed; }
            set
            {
                // Float equality is exact, so 1f set again raises nothing, but any value that
                // differs even slightly raises a change.
                if (_PhysicsSpeed == value)
                    return;
                float oldValue = _PhysicsSpeed;
                _PhysicsSpeed = value;
                RaisePropertyChanged("PhysicsSpeed", oldValue, _PhysicsSpeed);
            }
        }

        public float SoundSpeed
        {
            get { return _SoundSpeed; }
            set
            {
                if (_SoundSpeed == value)
                    return;
                float oldValue = _SoundSpeed;
                _SoundSpeed = value;
                RaisePropertyChanged("SoundSpeed", oldValue, _SoundSpeed);
            }
        }

        public float AnimationSpeed
        {
            get { return _AnimationSpeed; }
            set
            {
                if (_AnimationSpeed == value)
                    return;
                float oldValue = _AnimationSpeed;
                _AnimationSpeed = value;
                RaisePropertyChanged("AnimationSpeed", oldValue, _AnimationSpeed);
            }
        }

        public Vector3 Gravity
        {
            get { return _Gravity; }
            set
            {
                // The Vector3 is compared by value, so setting equal components raises no change.
                if (_Gravity == value)
                    return;
                Vector3 oldValue = _Gravity;
                _Gravity = value;
                RaisePropertyChanged("Gravity", oldValue, _Gravity);
            }
        }

        public RGB GlobalIllumination
        {
            get { return _GlobalIllumination; }
            set
            {
                if (_GlobalIllumination == value)
                    return;
                RGB oldValue = _GlobalIllumination;
                _GlobalIllumination = value;
                RaisePropertyChanged("GlobalIllumination", oldValue, _GlobalIllumination);
            }
        }

        public string Background
        {
            get { return _Background; }
            set
            {
                if (_Background == value)
                    return;
                string oldValue = _Background;
                _Background = value;
                RaisePropertyChanged("Background", oldValue, _Background);
            }
        }

        public string Author
        {
            get { return _Author; }
            set
            {
                if (_Author == value)
                    return;
                string oldValue = _Author;
                _Author = value;
                RaisePropertyChanged("Author", oldValue, _Author);
            }
        }

        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description == value)
                    return;
                string oldValue = _Description;
                _Description = value;
                RaisePropertyChanged("Description", oldValue, _Description);
            }
        }

        /// <summary>
        /// The three-argument call chooses ImmlWriter's collection overload, which sees a document
        /// and writes an IMML root with these values and every descendant nested under it.
        /// </summary>
        public virtual string ToImml()
        {
            return new ImmlWriter().Write(this, true, false);
        }

        public virtual void FromImml(string imml)
        {
            // The XML is parsed before anything is touched, so malformed text throws a
            // MarkupException and leaves the document unchanged. Because the destination is a
            // document, the IMML root itself is read: its attributes set these properties and its
            // children are added here. An attribute with an unknown name or a bad value is logged
            // and skipped.
            new ImmlReader().Read(imml, this);
        }
    }
}
