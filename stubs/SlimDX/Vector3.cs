// Stand-in for the SlimDX library's math types (SlimDX.Vector3): the Windows-only DirectX wrapper is not served by any registry.
using System;
using System.Globalization;

namespace SlimDX
{
    [Serializable]
    public struct Vector3 : IEquatable<Vector3>
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float value)
        {
            X = value;
            Y = value;
            Z = value;
        }

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3 Zero { get { return new Vector3(0f); } }

        public static Vector3 Minimize(Vector3 left, Vector3 right)
        {
            return new Vector3(System.Math.Min(left.X, right.X), System.Math.Min(left.Y, right.Y), System.Math.Min(left.Z, right.Z));
        }

        public static Vector3 Maximize(Vector3 left, Vector3 right)
        {
            return new Vector3(System.Math.Max(left.X, right.X), System.Math.Max(left.Y, right.Y), System.Math.Max(left.Z, right.Z));
        }

        public static Vector3 Lerp(Vector3 start, Vector3 end, float amount)
        {
            return start + (end - start) * amount;
        }

        public static Vector3 operator +(Vector3 left, Vector3 right) { return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z); }
        public static Vector3 operator -(Vector3 left, Vector3 right) { return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z); }
        public static Vector3 operator *(Vector3 value, float scale) { return new Vector3(value.X * scale, value.Y * scale, value.Z * scale); }
        public static bool operator ==(Vector3 left, Vector3 right) { return left.Equals(right); }
        public static bool operator !=(Vector3 left, Vector3 right) { return !left.Equals(right); }

        public bool Equals(Vector3 other)
        {
            return X == other.X && Y == other.Y && Z == other.Z;
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3 && Equals((Vector3)obj);
        }

        public override int GetHashCode()
        {
            return X.GetHashCode() ^ (Y.GetHashCode() << 2) ^ (Z.GetHashCode() >> 2);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.CurrentCulture, "X:{0} Y:{1} Z:{2}", X, Y, Z);
        }
    }
}
