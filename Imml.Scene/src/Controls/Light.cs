using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Light element
    /// </summary>
    public class Light : PositionalElementCollection
    {
        #region Declarations

        protected LightType _Type;
        protected bool _Enabled;
        protected bool _CastShadows;
        protected RGB _Diffuse;
        protected RGB _Specular;
        protected float _Range;
        protected float _Falloff;
        protected float _InnerCone;
        protected float _OuterCone;
        protected float _ConstantAttenuation;
        protected float _LinearAttenuation;
        protected float _QuadraticAttenuation;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public Light()
        {
            _Type = LightType.Directional;
            _CastShadows = true;
            _InnerCone = 1f;
            _OuterCone = 100f;
        }

        /// <summary>
        /// Get/Set the type of light
        /// </summary>
        public virtual LightType Type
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
                LightType oldValue = _Type;

                // set the value
                _Type = value;

                // raise the property changed event
                this.RaisePropertyChanged("Type", oldValue, _Type);
            }
        }

        /// <summary>
        /// Get/Set whether the light is enabled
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
        /// Get/Set whether the light casts shadows
        /// </summary>
        public virtual bool CastShadows
        {
            get
            {
                return _CastShadows;
            }
            set
            {
                // exit if the value hasn't changed
                if (_CastShadows == value)
                    return;

                // store the old value
                bool oldValue = _CastShadows;

                // set the value
                _CastShadows = value;

                // raise the property changed event
                this.RaisePropertyChanged("CastShadows", oldValue, _CastShadows);
            }
        }

        /// <summary>
        /// Get/Set the diffuse colour
        /// </summary>
        public virtual RGB Diffuse
        {
            get
            {
                return _Diffuse;
            }
            set
            {
                // exit if the value hasn't changed
                if (object.Equals(_Diffuse, value))
                    return;

                // store the old value
                RGB oldValue = _Diffuse;

                // set the value
                _Diffuse = value;

                // raise the property changed event
                this.RaisePropertyChanged("Diffuse", oldValue, _Diffuse);
            }
        }

        /// <summary>
        /// Get/Set the specular colour
        /// </summary>
        public virtual RGB Specular
        {
            get
            {
                return _Specular;
            }
            set
            {
                // exit if the value hasn't changed
                if (object.Equals(_Specular, value))
                    return;

                // store the old value
                RGB oldValue = _Specular;

                // set the value
                _Specular = value;

                // raise the property changed event
                this.RaisePropertyChanged("Specular", oldValue, _Specular);
            }
        }

        /// <summary>
        /// Get/Set the range of the light
        /// </summary>
        public virtual float Range
        {
            get
            {
                return _Range;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Range == value)
                    return;

                // store the old value
                float oldValue = _Range;

                // set the value
                _Range = value;

                // raise the property changed event
                this.RaisePropertyChanged("Range", oldValue, _Range);
            }
        }

        /// <summary>
        /// Get/Set the falloff between the inner and outer cone
        /// </summary>
        public virtual float Falloff
        {
            get
            {
                return _Falloff;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Falloff == value)
                    return;

                // store the old value
                float oldValue = _Falloff;

                // set the value
                _Falloff = value;

                // raise the property changed event
                this.RaisePropertyChanged("Falloff", oldValue, _Falloff);
            }
        }

        /// <summary>
        /// Get/Set the inner cone angle
        /// </summary>
        public virtual float InnerCone
        {
            get
            {
                return _InnerCone;
            }
            set
            {
                // exit if the value hasn't changed
                if (_InnerCone == value)
                    return;

                // store the old value
                float oldValue = _InnerCone;

                // set the value
                _InnerCone = value;

                // raise the property changed event
                this.RaisePropertyChanged("InnerCone", oldValue, _InnerCone);
            }
        }

        /// <summary>
        /// Get/Set the outer cone angle
        /// </summary>
        public virtual float OuterCone
        {
            get
            {
                return _OuterCone;
            }
            set
            {
                // exit if the value hasn't changed
                if (_OuterCone == value)
                    return;

                // store the old value
                float oldValue = _OuterCone;

                // set the value
                _OuterCone = value;

                // raise the property changed event
                this.RaisePropertyChanged("OuterCone", oldValue, _OuterCone);
            }
        }

        /// <summary>
        /// Get/Set the constant attenuation
        /// </summary>
        public virtual float ConstantAttenuation
        {
            get
            {
                return _ConstantAttenuation;
            }
            set
            {
                // exit if the value hasn't changed
                if (_ConstantAttenuation == value)
                    return;

                // store the old value
                float oldValue = _ConstantAttenuation;

                // set the value
                _ConstantAttenuation = value;

                // raise the property changed event
                this.RaisePropertyChanged("ConstantAttenuation", oldValue, _ConstantAttenuation);
            }
        }

        /// <summary>
        /// Get/Set the linear attenuation
        /// </summary>
        public virtual float LinearAttenuation
        {
            get
            {
                return _LinearAttenuation;
            }
            set
            {
                // exit if the value hasn't changed
                if (_LinearAttenuation == value)
                    return;

                // store the old value
                float oldValue = _LinearAttenuation;

                // set the value
                _LinearAttenuation = value;

                // raise the property changed event
                this.RaisePropertyChanged("LinearAttenuation", oldValue, _LinearAttenuation);
            }
        }

        /// <summary>
        /// Get/Set the quadratic attenuation
        /// </summary>
        public virtual float QuadraticAttenuation
        {
            get
            {
                return _QuadraticAttenuation;
            }
            set
            {
                // exit if the value hasn't changed
                if (_QuadraticAttenuation == value)
                    return;

                // store the old value
                float oldValue = _QuadraticAttenuation;

                // set the value
                _QuadraticAttenuation = value;

                // raise the property changed event
                this.RaisePropertyChanged("QuadraticAttenuation", oldValue, _QuadraticAttenuation);
            }
        }
    }
}
