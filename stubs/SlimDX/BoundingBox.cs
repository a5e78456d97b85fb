// Stand-in for the SlimDX library's math types (SlimDX.BoundingBox): the Windows-only DirectX wrapper is not served by any registry.
using System;

namespace SlimDX
{
    [Serializable]
    public struct BoundingBox
    {
        public Vector3 Minimum;
        public Vector3 Maximum;

        public BoundingBox(Vector3 minimum, Vector3 maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        /// <summary>The smallest box holding every point given.</summary>
        public static BoundingBox FromPoints(Vector3[] points)
        {
            Vector3 min = new Vector3(float.MaxValue);
            Vector3 max = new Vector3(float.MinValue);
            foreach (Vector3 point in points)
            {
                min = Vector3.Minimize(min, point);
                max = Vector3.Maximize(max, point);
            }
            return new BoundingBox(min, max);
        }
    }
}
