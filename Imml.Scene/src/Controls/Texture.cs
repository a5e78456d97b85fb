using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Texture element
    /// </summary>
    public class Texture : ImmlReferrableElementBase
    {
        #region Declarations

        protected string _Source;
        protected float _TileU;
        protected float _TileV;
        protected TextureType _Type;

        #endregion

        /// <summary>
        /// Get/Set the source of the texture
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
        /// Get/Set the tiling along U
        /// </summary>
        public virtual float TileU
        {
            get
            {
                return _TileU;
            }
            set
            {
                // exit if the value hasn't changed
                if (_TileU == value)
                    return;

                // store the old value
                float oldValue = _TileU;

                // set the value
                _TileU = value;

                // raise the property changed event
                this.RaisePropertyChanged("TileU", oldValue, _TileU);
            }
        }

        /// <summary>
        /// Get/Set the tiling along V
        /// </summary>
        public virtual float TileV
        {
            get
            {
                return _TileV;
            }
            set
            {
                // exit if the value hasn't changed
                if (_TileV == value)
                    return;

                // store the old value
                float oldValue = _TileV;

                // set the value
                _TileV = value;

                // raise the property changed event
                this.RaisePropertyChanged("TileV", oldValue, _TileV);
            }
        }

        /// <summary>
        /// Get/Set the type of texture
        /// </summary>
        public virtual TextureType Type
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
                TextureType oldValue = _Type;

                // set the value
                _Type = value;

                // raise the property changed event
                this.RaisePropertyChanged("Type", oldValue, _Type);
            }
        }
    }
}
