using System;
using System.Linq;
using System.Text;

using MelleVex.FrameworkBase.Collections;
using System.Xml.Serialization;

namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// I, J and K are the vector part and W is the scalar part; Identity is (0,0,0,1). All four are
    /// saved as XML attributes.
    /// </summary>
    [Serializable()]
    [System.Diagnostics.DebuggerDisplay("I = {I} J = {J} K = {K} W = {W}")]
    [XmlType("quaternion")]
    public struct Quaternion : IEquatable<Quaternion>, IFormattable
    {
        #region Constructors
        public Quaternion(float i, float j, float k, float w)
        {
            this.I = i;
            this.J = j;
            this.K = k;
            this.W = w;
        }

        #endregion
        
        #region Equality
        #region Overrides
        public override bool Equals(object obj)
        {
			return obj is Quaternion && this.Equals((Quaternion)obj);
        }
        
        public bool Equals(Quaternion other)
        {
            // Compares exactly. Use Equals(other, delta) to allow for rounding.
            return W == other.W && I == other.I && J == other.J && K == other.K;
        }

        /// <summary>
        /// Compares the current value to the specified value within the given tolerance
        /// </summary>
        /// <param name="other"></param>
        /// <param name="delta"></param>
        /// <returns></returns>
        public bool Equals(Quaternion other, float delta)
        {
            return System.Math.Abs(W - other.W) <= delta && System.Math.Abs(I - other.I) <= delta && System.Math.Abs(J - other.J) <= delta && System.Math.Abs(K - other.K) <= delta;
        }

        public override int GetHashCode()
        {
            // Summing the hashes makes permuted components collide. Equal values still always hash
            // equally.
            return W.GetHashCode() + I.GetHashCode() + J.GetHashCode() + K.GetHashCode();
        }

        #endregion
        #endregion

        #region Functions

        /// <summary>
        /// Normalises the value of the Quaternion.
        /// </summary>
        public void Normalise()
        {
            // Precondition: non-zero length. For the zero quaternion, factor becomes infinity and
            // every component becomes NaN.
            float factor = 1f / Length;
            W *= factor;
            I *= factor;
            J *= factor;
            K *= factor;
        }

        #region Static Operators

        public static Quaternion Slerp(Quaternion value1, Quaternion value2, float amount)
        {
            // fCos is the 4D dot product of the two inputs.
            float t, t2, fCos = Common.Dot(ref value1, ref value2);
            Quaternion value;

            // A negative dot is made positive and value2 is replaced by Common.Invert of it, so om
            // below lies in [0, π/2].
            if (fCos < 0)
            {
                fCos = -fCos;
                Common.Invert(out value, ref value2);
            }
            else value = value2;

            // At fCos of exactly 1, sq would be 0, so linear weights are used instead of dividing
            // by zero. For amount 0.25 that gives t = 0.75 and t2 = 0.25.
            if (System.Math.Abs(fCos) < 1)
            {
                // sq is sin(om). For fCos 0 (om = π/2) and amount 0.5, t = t2 = sin(π/4) ≈ 0.707.
                double sq = System.Math.Sqrt(1.0f - fCos * fCos);
                double om = System.Math.Atan2(sq, fCos);
                double isin = 1 / sq;
                t = (float)(System.Math.Sin((1.0f - amount) * om) * isin);
                t2 = (float)(System.Math.Sin(amount * om) * isin);
            }
            else
            {
                t = 1 - amount;
                t2 = amount;
            }
            Quaternion returnValue = new Quaternion
            {
                I = value1.I * t + value.I * t2,
                J = value1.J * t + value.J * t2,
                K = value1.K * t + value.K * t2,
                W = value1.W * t + value.W * t2
            };
            // Normalising brings the blend back to unit length, which matters most for the linear
            // fallback.
            returnValue.Normalise();
            return returnValue;
        }

        #endregion

        public Vector3 ToYawPitchRoll()
        {
            float yaw, pitch, roll;
            // test approaches ±0.5 at the poles. The threshold sits just below 0.5 to catch that
            // case before Atan2 and Asin become unstable.
            float test = I * J + K * W;

            if (test < -0.49902344f || test > 0.49902344f)
            { // singularity at the poles
                // At a pole pitch cannot be told apart from yaw, so it is set to 0 and the rotation
                // is put into yaw. Roll takes the right angle that Asin(2 * test) reaches there.
                int sign = System.Math.Sign(test);
                yaw = sign * 2 * (float)System.Math.Atan2(I, W);
                pitch = 0;
                roll = (float)(sign * System.Math.PI / 2);
            }
            else
            {
                float sqx = I * I;
                float sqy = J * J;
                float sqz = K * K;
                yaw = (float)System.Math.Atan2(2 * J * W - 2 * I * K, 1 - 2 * sqy - 2 * sqz);
                pitch = (float)System.Math.Atan2(2 * I * W - 2 * J * K, 1 - 2 * sqx - 2 * sqz);
                // In this branch |test| ≤ 0.49902344, so the Asin argument stays within ±0.998 and
                // never leaves its domain.
                roll = (float)System.Math.Asin(2 * test);
            }
            // Radians, stored as X = pitch, Y = yaw, Z = roll, which is not the order in the
            // method name.
            return new Vector3(pitch, yaw, roll);
        }

        #region ToString
        /// <summary>
        /// Get a string respresentation of the object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Invariant culture keeps the "[i j k w]" text the same on every machine.
            return this.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get a string respresentation of the object.
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns></returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append('[');
            sb.Append(I.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(J.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(K.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(W.ToString(format, formatProvider));
            sb.Append(']');

            return sb.ToString();
        }
        
        #endregion

        public float[] ToArray()
        {
            // Order is I, J, K, W, with the scalar last.
            return new float[] { I, J, K, W };
        }

        #region Operators

        /// <summary>
        /// Compare two Quaternion values for equality
        /// </summary>
        /// <param name="value1">First Quaternion value</param>
        /// <param name="value2">Second Quaternion value</param>
        /// <returns>True if the Quaternions are equal, False otherwise</returns>
        public static bool operator ==(Quaternion value1, Quaternion value2)
        {
            return value1.W == value2.W && value1.I == value2.I && value1.J == value2.J && value1.K == value2.K;
        }

        /// <summary>
        /// Compare two Quaternion values for inequality
        /// </summary>
        /// <param name="value1">First Quaternion value</param>
        /// <param name="value2">Second Quaternion value</param>
        /// <returns>False if the Quaternions are equal, True otherwise</returns>
        public static bool operator !=(Quaternion value1, Quaternion value2)
        {
            return value1.W != value2.W || value1.I != value2.I || value1.J != value2.J || value1.K != value2.K;
        }

        #endregion

        #endregion

        #region Properties
        /// <summary>
        /// Gets an empty Quaternion instance.
        /// </summary>
        public static Quaternion Empty
        {
            // Empty is all zeros and is not a valid rotation. Use Identity for "no rotation".
            get { return empty; }
        }

        public static Quaternion Identity
        {
            get { return identity; }
        }

        /// <summary>
        /// Gets the length (overall magnitude) of the Quaternion.
        /// </summary>
        [XmlIgnore]
        public float Length
        {
            get { return (float)System.Math.Sqrt(W * W + I * I + J * J + K * K); }
            set
            {
                // Scales all four components. Setting Length to 1 on (0,0,0,2) gives factor 0.5
                // and the result (0,0,0,1). A zero quaternion gives NaN.
                float factor = value / Length;
                W *= factor;
                I *= factor;
                J *= factor;
                K *= factor;
            }
        }
        /// <summary>
        /// Gets the square of the length of the Quaternion.
        /// </summary>
        [XmlIgnore]
        public float LengthSquared
        {
            get { return W * W + I * I + J * J + K * K; }
            set
            {
                float factor = (float)System.Math.Sqrt(value / LengthSquared);
                W *= factor;
                I *= factor;
                J *= factor;
                K *= factor;
            }
        }
        #endregion

        private static readonly Quaternion empty = new Quaternion();

        private static readonly Quaternion identity =new Quaternion(0, 0, 0, 1);

        #region Fields
        /// <summary>
        /// The X component of the Quaternion.
        /// </summary>
        [XmlAttribute("i")]
        public float I;

        /// <summary>
        /// The Y component of the Quaternion.
        /// </summary>
        [XmlAttribute("j")]
        public float J;

        /// <summary>
        /// The Z component of the Quaternion.
        /// </summary>
        [XmlAttribute("k")]
        public float K;

        /// <summary>
        /// The W component of the Quaternion.
        /// </summary>
        [XmlAttribute("w")]
        public float W;
        #endregion

    }
}
