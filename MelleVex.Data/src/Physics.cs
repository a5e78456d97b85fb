/*
 * Holds the physical settings of an element as properties that raise a property change with the
 * old and new value only on a real change. Centre is a SlimDX Vector3, and IsCentreDefault reports
 * whether it still sits at the origin. Enabled starts true, while Bounding, Movable and Weight
 * start at their type defaults.
 */
using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// IMML element holding the physical settings of its parent.
    /// </summary>
    public class Physics : ImmlElement
    {
        /// <summary>
        /// With no initialiser, Bounding starts at the BoundingType member whose value is 0.
        /// </summary>
        private BoundingType _Bounding;
        public BoundingType Bounding
        {
            get { return _Bounding; }
            set
            {
                if (_Bounding == value) return;
                BoundingType old = _Bounding;
                _Bounding = value;
                RaisePropertyChanged("Bounding", old, _Bounding);
            }
        }

        /// <summary>
        /// Starts at Vector3.Zero, the struct default, so IsCentreDefault is true until a centre is
        /// set.
        /// </summary>
        private Vector3 _Centre;
        public Vector3 Centre
        {
            get { return _Centre; }
            set
            {
                // Vector3 equality is exact on all three components, so a centre that differs only
                // by rounding still raises a change.
                if (_Centre == value) return;
                Vector3 old = _Centre;
                _Centre = value;
                RaisePropertyChanged("Centre", old, _Centre);
            }
        }

        /// <summary>
        /// True while Centre is zero, the value the IMML writer leaves out.
        /// </summary>
        public bool IsCentreDefault
        {
            // Only an exact zero counts: a centre of (0, 0, 1e-7) is not default.
            get { return _Centre == Vector3.Zero; }
        }

        private bool _Enabled = true;
        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                if (_Enabled == value) return;
                bool old = _Enabled;
                _Enabled = value;
                RaisePropertyChanged("Enabled", old, _Enabled);
            }
        }

        /// <summary>
        /// Movable starts false and Weight starts at 0. Neither setter limits its range, so a
        /// negative weight is stored as given.
        /// </summary>
        private bool _Movable;
        public bool Movable
        {
            get { return _Movable; }
            set
            {
                if (_Movable == value) return;
                bool old = _Movable;
                _Movable = value;
                RaisePropertyChanged("Movable", old, _Movable);
            }
        }

        private float _Weight;
        public float Weight
        {
            get { return _Weight; }
            set
            {
                if (_Weight == value) return;
                float old = _Weight;
                _Weight = value;
                RaisePropertyChanged("Weight", old, _Weight);
            }
        }
    }
}
