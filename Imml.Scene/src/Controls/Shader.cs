using System;
using System.Collections.Generic;
using MelleVex.Data;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Shader element
    /// </summary>
    public class Shader : ImmlReferrableElementBase
    {
        #region Declarations

        protected bool _Enabled;
        protected string _Source;
        protected List<KeyValuePair<string, string>> _Parameters;

        #endregion

        /// <summary>
        /// Get/Set whether the shader is enabled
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
        /// Get/Set the source of the shader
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
        /// Get/Set the shader parameters
        /// </summary>
        public virtual List<KeyValuePair<string, string>> Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                // exit if the value hasn't changed
                if (_Parameters == value)
                    return;

                // store the old value
                List<KeyValuePair<string, string>> oldValue = _Parameters;

                // set the value
                _Parameters = value;

                // raise the property changed event
                this.RaisePropertyChanged("Parameters", oldValue, _Parameters);
            }
        }
    }
}
