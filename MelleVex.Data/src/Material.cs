/*
 * Holds the lighting values of a material as properties that start at fixed defaults and report
 * each change through RaisePropertyChanged with the old and new value. Every setter compares first
 * and returns on an equal value, so listeners hear only real changes. The old value is read before
 * the field is overwritten, so the event can carry both.
 */
namespace MelleVex.Data
{
    /// <summary>
    /// IMML element describing how a material group reflects light.
    /// </summary>
    public class Material : ImmlElement
    {
        /// <summary>
        /// A new material with the default values each time, since an element has one parent.
        /// </summary>
        public static Material Default
        {
            // Each caller gets its own instance, so changing its properties never alters the
            // material of another element.
            get { return new Material(); }
        }

        /// <summary>
        /// Starts at 0.5. The guard uses exact float equality, so setting 0.5f again raises no
        /// event, while NaN never equals itself and raises one on every set.
        /// </summary>
        private float _AlphaThreshold = 0.5f;
        public float AlphaThreshold
        {
            get { return _AlphaThreshold; }
            set
            {
                if (_AlphaThreshold == value) return;
                float old = _AlphaThreshold;
                _AlphaThreshold = value;
                RaisePropertyChanged("AlphaThreshold", old, _AlphaThreshold);
            }
        }

        /// <summary>
        /// Ambient and Diffuse start with all three channels at 1, while Emissive and Specular
        /// start with all channels at 0.
        /// </summary>
        private RGB _Ambient = new RGB(1f, 1f, 1f);
        public RGB Ambient
        {
            get { return _Ambient; }
            set
            {
                // Whether two colours count as equal here, and so whether the event fires, is
                // decided by RGB's == operator.
                if (_Ambient == value) return;
                // Kept before the assignment, because afterwards the field already holds the new
                // value and the event could not report what it replaced.
                RGB old = _Ambient;
                _Ambient = value;
                RaisePropertyChanged("Ambient", old, _Ambient);
            }
        }

        private RGB _Diffuse = new RGB(1f, 1f, 1f);
        public RGB Diffuse
        {
            get { return _Diffuse; }
            set
            {
                if (_Diffuse == value) return;
                RGB old = _Diffuse;
                _Diffuse = value;
                RaisePropertyChanged("Diffuse", old, _Diffuse);
            }
        }

        private RGB _Emissive = new RGB(0f, 0f, 0f);
        public RGB Emissive
        {
            get { return _Emissive; }
            set
            {
                if (_Emissive == value) return;
                RGB old = _Emissive;
                _Emissive = value;
                RaisePropertyChanged("Emissive", old, _Emissive);
            }
        }

        /// <summary>
        /// Textures are on unless a document turns them off.
        /// </summary>
        private bool _EnableTextures = true;
        public bool EnableTextures
        {
            get { return _EnableTextures; }
            set
            {
                if (_EnableTextures == value) return;
                bool old = _EnableTextures;
                _EnableTextures = value;
                RaisePropertyChanged("EnableTextures", old, _EnableTextures);
            }
        }

        /// <summary>
        /// Starts at 1. The setter stores any float it is given, so values outside 0 to 1 are kept
        /// as they are.
        /// </summary>
        private float _Opacity = 1f;
        public float Opacity
        {
            get { return _Opacity; }
            set
            {
                if (_Opacity == value) return;
                float old = _Opacity;
                _Opacity = value;
                RaisePropertyChanged("Opacity", old, _Opacity);
            }
        }

        /// <summary>
        /// Starts at 1, and like the other floats it changes only on a value that is not exactly
        /// equal.
        /// </summary>
        private float _Power = 1f;
        public float Power
        {
            get { return _Power; }
            set
            {
                if (_Power == value) return;
                float old = _Power;
                _Power = value;
                RaisePropertyChanged("Power", old, _Power);
            }
        }

        private RGB _Specular = new RGB(0f, 0f, 0f);
        public RGB Specular
        {
            get { return _Specular; }
            set
            {
                if (_Specular == value) return;
                RGB old = _Specular;
                _Specular = value;
                RaisePropertyChanged("Specular", old, _Specular);
            }
        }
    }
}
