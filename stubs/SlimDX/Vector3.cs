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

        public float Length()
        {
            return (float)System.Math.Sqrt(LengthSquared());
        }

        public float LengthSquared()
        {
            return X * X + Y * Y + Z * Z;
        }

        public void Normalize()
        {
            float length = Length();
            if (length == 0f)
                return;
            X /= length;
            Y /= length;
            Z /= length;
        }

        public static Vector3 Add(Vector3 left, Vector3 right) { return left + right; }
        public static Vector3 Subtract(Vector3 left, Vector3 right) { return left - right; }
        public static Vector3 Multiply(Vector3 value, float scale) { return value * scale; }

        public static float Dot(Vector3 left, Vector3 right)
        {
            return left.X * right.X + left.Y * right.Y + left.Z * right.Z;
        }

        public static Vector3 Cross(Vector3 left, Vector3 right)
        {
            return new Vector3(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
        }

        public static float Distance(Vector3 value1, Vector3 value2)
        {
            return (value1 - value2).Length();
        }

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

        /// <summary>Transforms the point by the matrix (row vector times matrix, divided by w).</summary>
        public static Vector3 TransformCoordinate(Vector3 coord, Matrix transform)
        {
            float x = coord.X * transform.M11 + coord.Y * transform.M21 + coord.Z * transform.M31 + transform.M41;
            float y = coord.X * transform.M12 + coord.Y * transform.M22 + coord.Z * transform.M32 + transform.M42;
            float z = coord.X * transform.M13 + coord.Y * transform.M23 + coord.Z * transform.M33 + transform.M43;
            float w = coord.X * transform.M14 + coord.Y * transform.M24 + coord.Z * transform.M34 + transform.M44;
            return new Vector3(x / w, y / w, z / w);
        }

        public static Vector3 operator +(Vector3 left, Vector3 right) { return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z); }
        public static Vector3 operator -(Vector3 left, Vector3 right) { return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z); }
        public static Vector3 operator -(Vector3 value) { return new Vector3(-value.X, -value.Y, -value.Z); }
        public static Vector3 operator *(Vector3 value, float scale) { return new Vector3(value.X * scale, value.Y * scale, value.Z * scale); }
        public static Vector3 operator *(float scale, Vector3 value) { return value * scale; }
        public static Vector3 operator /(Vector3 value, float scale) { return new Vector3(value.X / scale, value.Y / scale, value.Z / scale); }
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
