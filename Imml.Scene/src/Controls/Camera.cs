using System;
using SlimDX;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Camera element: a view point, optionally chasing a target element
    /// </summary>
    public class Camera : PositionalElementCollection
    {
        #region Declarations

        protected bool _Enabled;
        protected float _FOV;
        protected string _ChaseTarget;
        protected Vector3 _ChasePositionOffset;
        protected Vector3 _ChaseLookAtOffset;
        protected float _ChaseStiffness;
        protected float _ChaseDamping;
        protected float _ChaseMass;

        #endregion

        /// <summary>
        /// Get/Set whether the camera is enabled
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
        /// Get/Set the field of view
        /// </summary>
        public virtual float FOV
        {
            get
            {
                return _FOV;
            }
            set
            {
                // exit if the value hasn't changed
                if (_FOV == value)
                    return;

                // store the old value
                float oldValue = _FOV;

                // set the value
                _FOV = value;

                // raise the property changed event
                this.RaisePropertyChanged("FOV", oldValue, _FOV);
            }
        }

        /// <summary>
        /// Get/Set the name of the element the camera chases
        /// </summary>
        public virtual string ChaseTarget
        {
            get
            {
                return _ChaseTarget;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChaseTarget == value)
                    return;

                // store the old value
                string oldValue = _ChaseTarget;

                // set the value
                _ChaseTarget = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChaseTarget", oldValue, _ChaseTarget);
            }
        }

        /// <summary>
        /// Get/Set the camera offset from the chase target
        /// </summary>
        public virtual Vector3 ChasePositionOffset
        {
            get
            {
                return _ChasePositionOffset;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChasePositionOffset == value)
                    return;

                // store the old value
                Vector3 oldValue = _ChasePositionOffset;

                // set the value
                _ChasePositionOffset = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChasePositionOffset", oldValue, _ChasePositionOffset);
            }
        }

        /// <summary>
        /// Get/Set the look-at offset from the chase target
        /// </summary>
        public virtual Vector3 ChaseLookAtOffset
        {
            get
            {
                return _ChaseLookAtOffset;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChaseLookAtOffset == value)
                    return;

                // store the old value
                Vector3 oldValue = _ChaseLookAtOffset;

                // set the value
                _ChaseLookAtOffset = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChaseLookAtOffset", oldValue, _ChaseLookAtOffset);
            }
        }

        /// <summary>
        /// Get/Set the stiffness of the chase spring
        /// </summary>
        public virtual float ChaseStiffness
        {
            get
            {
                return _ChaseStiffness;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChaseStiffness == value)
                    return;

                // store the old value
                float oldValue = _ChaseStiffness;

                // set the value
                _ChaseStiffness = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChaseStiffness", oldValue, _ChaseStiffness);
            }
        }

        /// <summary>
        /// Get/Set the damping of the chase spring
        /// </summary>
        public virtual float ChaseDamping
        {
            get
            {
                return _ChaseDamping;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChaseDamping == value)
                    return;

                // store the old value
                float oldValue = _ChaseDamping;

                // set the value
                _ChaseDamping = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChaseDamping", oldValue, _ChaseDamping);
            }
        }

        /// <summary>
        /// Get/Set the mass of the chasing camera
        /// </summary>
        public virtual float ChaseMass
        {
            get
            {
                return _ChaseMass;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ChaseMass == value)
                    return;

                // store the old value
                float oldValue = _ChaseMass;

                // set the value
                _ChaseMass = value;

                // raise the property changed event
                this.RaisePropertyChanged("ChaseMass", oldValue, _ChaseMass);
            }
        }
    }
}
