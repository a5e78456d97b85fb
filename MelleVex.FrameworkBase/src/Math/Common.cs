namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// Shared math helpers for the Math value types.
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// Component-wise minimum of value1 and value2.
        /// </summary>
        public static void Min(out Vector3 result, ref Vector3 value1, ref Vector3 value2)
        {
            result = new Vector3(System.Math.Min(value1.X, value2.X), System.Math.Min(value1.Y, value2.Y), System.Math.Min(value1.Z, value2.Z));
        }

        /// <summary>
        /// Component-wise maximum of value1 and value2.
        /// </summary>
        public static void Max(out Vector3 result, ref Vector3 value1, ref Vector3 value2)
        {
            result = new Vector3(System.Math.Max(value1.X, value2.X), System.Math.Max(value1.Y, value2.Y), System.Math.Max(value1.Z, value2.Z));
        }

        /// <summary>
        /// The 4D dot product of two quaternions.
        /// </summary>
        public static float Dot(ref Quaternion value1, ref Quaternion value2)
        {
            return value1.I * value2.I + value1.J * value2.J + value1.K * value2.K + value1.W * value2.W;
        }

        /// <summary>
        /// Negates all four components: the same rotation from the opposite hemisphere, which is
        /// what Slerp needs when the dot product of its inputs is negative.
        /// </summary>
        public static void Invert(out Quaternion result, ref Quaternion value)
        {
            result = new Quaternion(-value.I, -value.J, -value.K, -value.W);
        }
    }
}
