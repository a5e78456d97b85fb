/*
 * Holds three float components that XmlSerializer writes as x, y and z attributes of a vector3
 * element, and formats them as bracketed, space-separated text.
 */
using System;
using System.Text;
using System.Xml.Serialization;

namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// X, Y and Z, saved as XML attributes.
    /// </summary>
    [Serializable()]
    [XmlType("vector3")]
    public struct Vector3 : IFormattable
    {
        #region Constructors
        /// <summary>
        /// Sets all three components to the same value, for example Vector3(2) gives [2 2 2].
        /// </summary>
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

        #region ToString
        /// <summary>
        /// Gives "[x y z]", each component formatted with format.
        /// </summary>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // For (1, 2.5, 0) with format "F1" and the invariant culture, the result is "[1.0 2.5
            // 0.0]".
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
        /// <summary>
        /// Attributes rather than child elements keep each vector on one XML tag.
        /// </summary>
        [XmlAttribute("x")]
        public float X;

        [XmlAttribute("y")]
        public float Y;

        [XmlAttribute("z")]
        public float Z;
        #endregion
    }
}
