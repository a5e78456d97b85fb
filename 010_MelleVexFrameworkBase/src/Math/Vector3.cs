using System;
using System.Text;
using System.Xml.Serialization;

namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// X, Y and Z, saved as XML attributes.
    /// </summary>
    [Serializable()]
    [System.Diagnostics.DebuggerDisplay("X = {X} Y = {Y} Z = {Z}")]
    [XmlType("vector3")]
    public struct Vector3 : IEquatable<Vector3>, IFormattable
    {
        #region Constructors
        public Vector3(float value)
        {
            this.X = value;
            this.Y = value;
            this.Z = value;
        }

        public Vector3(float x, float y, float z)
        {
            this.X = x;
            this.Y = y;
            this.Z = z;
        }
        #endregion

        #region Equality
        public override bool Equals(object obj)
        {
            return obj is Vector3 && this.Equals((Vector3)obj);
        }

        public bool Equals(Vector3 other)
        {
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() + Y.GetHashCode() + Z.GetHashCode();
        }
        #endregion

        #region ToString
        public override string ToString()
        {
            return this.ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Gives "[x y z]", each component formatted with format.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append('[');
            sb.Append(X.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(Y.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(Z.ToString(format, formatProvider));
            sb.Append(']');

            return sb.ToString();
        }
        #endregion

        #region Fields
        [XmlAttribute("x")]
        public float X;

        [XmlAttribute("y")]
        public float Y;

        [XmlAttribute("z")]
        public float Z;
        #endregion
    }
}
