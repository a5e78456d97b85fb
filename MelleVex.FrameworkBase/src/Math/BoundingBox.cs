/*
 * An axis-aligned 3D box held as a minimum and a maximum corner, with exact and tolerance-based
 * equality, invariant-culture text, edge accessors and construction from points. Only the two
 * corner fields are XML-serialised, as elements "min" and "max" under the type name "box"; the
 * derived properties are ignored. Nothing enforces Minimum <= Maximum, so inverted boxes show up
 * through IsEmpty.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;


namespace MelleVex.FrameworkBase.Math
{
    [Serializable]
    [System.Diagnostics.DebuggerDisplay("Min = {Minimum} Max = {Maximum}")]
    [XmlType("box")]
    public struct BoundingBox : IEquatable<BoundingBox>, IFormattable
    {
        /// <summary>
        /// The default value: both corners at the origin, so Width, Height and Depth are 0 and
        /// IsEmpty is true.
        /// </summary>
        private static readonly BoundingBox empty = new BoundingBox();

        [XmlElement("min")]
        public Vector3 Minimum;
        [XmlElement("max")]
        public Vector3 Maximum;

        #region Constructors
        /// <summary>
        /// Arguments are stored as passed, with no reordering if a minimum exceeds its maximum.
        /// </summary>
        public BoundingBox(float minX, float minY, float minZ, float maxX, float maxY, float maxZ)
        {
            this.Minimum.X = minX;
            this.Minimum.Y = minY;
            this.Minimum.Z = minZ;
            this.Maximum.X = maxX;
            this.Maximum.Y = maxY;
            this.Maximum.Z = maxZ;
        }

        public BoundingBox(Vector3 min, Vector3 max)
        {
            this.Minimum = min;
            this.Maximum = max;
        }
        #endregion

        #region Equality
        #region Overrides
        public override bool Equals(object obj)
        {
            return obj is BoundingBox && this.Equals((BoundingBox)obj);
        }
        
        public bool Equals(BoundingBox other)
        {
            return Minimum.X == other.Minimum.X &&
                   Minimum.Y == other.Minimum.Y &&
                   Minimum.Z == other.Minimum.Z &&
                   Maximum.X == other.Maximum.X &&
                   Maximum.Y == other.Maximum.Y &&
                   Maximum.Z == other.Maximum.Z;
        }

        /// <summary>
        /// Each of the six components must differ by at most delta, inclusive; e.g. with delta 0.1,
        /// Minimum.X values 1.0 and 1.05 match, 1.0 and 1.2 do not.
        /// </summary>
        public bool Equals(BoundingBox other, float delta)
        {
            return System.Math.Abs(Minimum.X - other.Minimum.X) <= delta &&
                System.Math.Abs(Minimum.Y - other.Minimum.Y) <= delta &&
                System.Math.Abs(Minimum.Z - other.Minimum.Z) <= delta && 
                System.Math.Abs(Maximum.X - other.Maximum.X) <= delta &&
                System.Math.Abs(Maximum.Y - other.Maximum.Y) <= delta &&
                System.Math.Abs(Maximum.Z - other.Maximum.Z) <= delta;
        }

        /// <summary>
        /// Sums the corner hashes, so boxes equal under Equals(BoundingBox) get equal hashes;
        /// swapping the two corners gives the same hash too.
        /// </summary>
        public override int GetHashCode()
        {
            return Minimum.GetHashCode() + Maximum.GetHashCode();
        }
        #endregion

        #region ToString
        /// <summary>
        /// Get minimum and maximum point of box
        /// </summary>
        /// <returns>Minimum and maximum point of box</returns>
        public override string ToString()
        {
            // Invariant culture keeps the decimal separator fixed whatever the thread's culture,
            // and "F" gives fixed-point output.
            return ToString("F", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Get minimum and maximum point of box
        /// </summary>
        /// <param name="format"></param>
        /// <param name="formatProvider"></param>
        /// <returns>Minimum and maximum point of box</returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            // Output is the two corners in braces separated by one space, each formatted by
            // Vector3 with the same format and provider.
            StringBuilder sb = new StringBuilder();

            sb.Append('{');
            sb.Append(Minimum.ToString(format, formatProvider));
            sb.Append(' ');
            sb.Append(Maximum.ToString(format, formatProvider));
            sb.Append('}');

            return sb.ToString();
        }
        #endregion

        #region Static operators

        /// <summary>
        /// Compare two boxes for equality
        /// </summary>
        /// <param name="value1">First box to compare</param>
        /// <param name="value2">Second box to compare</param>
        /// <returns>True if the boxes are equal, False otherwise</returns>
        public static bool operator ==(BoundingBox value1, BoundingBox value2)
        {
            // Exact float comparison as in Equals(BoundingBox), so a NaN component makes a box
            // unequal even to itself.
            return value1.Minimum.X == value2.Minimum.X &&
                    value1.Minimum.Y == value2.Minimum.Y &&
                    value1.Minimum.Z == value2.Minimum.Z &&
                    value1.Maximum.X == value2.Maximum.X &&
                    value1.Maximum.Y == value2.Maximum.Y &&
                    value1.Maximum.Z == value2.Maximum.Z;
        }

        /// <summary>
        /// Compare two boxs for inequality
        /// </summary>
        /// <param name="value1">First box to compare</param>
        /// <param name="value2">Second box to compare</param>
        /// <returns>False if the boxes are equal, True otherwise</returns>
        public static bool operator !=(BoundingBox value1, BoundingBox value2)
        {
            return value1.Minimum.X != value2.Minimum.X ||
                    value1.Minimum.Y != value2.Minimum.Y ||
                    value1.Minimum.Z != value2.Minimum.Z ||
                    value1.Maximum.X != value2.Maximum.X ||
                    value1.Maximum.Y != value2.Maximum.Y ||
                    value1.Maximum.Z != value2.Maximum.Z;
        }
        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Returns true if box is empty
        /// </summary>
        [XmlIgnore]
        public bool IsEmpty
        {
            // True when any extent is zero or negative, so flat boxes and boxes with a minimum
            // above its maximum both count; e.g. (0,0,0)-(2,3,0) has Depth 0 and is empty.
            get { return ((this.Width <= 0.0f) || (this.Height <= 0.0f) || (this.Depth <= 0.0f)); }
        }

        /// <summary>
        /// Returns a box value indicating empty
        /// </summary>
        public static BoundingBox Empty
        {
            // Returns the shared default value; being a struct, each caller gets its own copy.
            get { return empty; }
        }

        /// <summary>
        /// Top and Bottom are the y extremes, Left and Right the x extremes; each setter moves one
        /// component of one corner only.
        /// </summary>
        [XmlIgnore]
        public float Top
        {
            get { return this.Maximum.Y; }
            set { this.Maximum.Y = value; }
        }

        [XmlIgnore]
        public float Bottom
        {
            get { return this.Minimum.Y; }
            set { this.Minimum.Y = value; }
        }

        [XmlIgnore]
        public float Left
        {
            get { return this.Minimum.X; }
            set { this.Minimum.X = value; }
        }

        [XmlIgnore]
        public float Right
        {
            get { return this.Maximum.X; }
            set { this.Maximum.X = value; }
        }

        /// <summary>
        /// Near maps to Maximum.Z and Far to Minimum.Z, so Near is the larger z in a well-ordered
        /// box.
        /// </summary>
        [XmlIgnore]
        public float Near
        {
            get { return this.Maximum.Z; }
            set { this.Maximum.Z = value; }
        }

        [XmlIgnore]
        public float Far
        {
            get { return this.Minimum.Z; }
            set { this.Minimum.Z = value; }
        }

        [XmlIgnore]
        public float Width
        {
            // Width, Height and Depth are signed: an inverted axis yields a negative value.
            get { return this.Maximum.X - this.Minimum.X; }
        }

        [XmlIgnore]
        public float Height
        {
            get { return this.Maximum.Y - this.Minimum.Y; }
        }

        [XmlIgnore]
        public float Depth
        {
            get { return this.Maximum.Z - this.Minimum.Z; }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Seeds the running maximum from float.MinValue and the running minimum from
        /// float.MaxValue, then folds each point in through Common.Min and Common.Max; with an
        /// empty array the seeds are returned as the corners.
        /// </summary>
        public static BoundingBox FromPoints(Vector3[] points)
        {
            var maximum = new Vector3(float.MinValue);
            var minimum = new Vector3(float.MaxValue);

            foreach (var point in points)
            {
                // The loop variable is copied because a foreach variable cannot be passed by ref.
                var p = point;
                Common.Min(out minimum, ref minimum, ref p);
                Common.Max(out maximum, ref maximum, ref p);
            }

            return new BoundingBox(minimum, maximum);
        }

        #endregion

    }
}
