namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of interpolation in a Timeline.
    /// </summary>
    public enum InterpolationType
    {
        /// <summary>
        /// Indicates interpolation using two vectors as points on a straight line.
        /// </summary>
        Linear,
        /// <summary>
        /// Indicates interpolation using a Bezier curve.
        /// </summary>
        Bezier,
        /// <summary>
        /// Indicates interpolation using a Hermite spline.
        /// </summary>
        Spline
    }
}
