namespace MelleVex.Data
{
    /// <summary>
    /// Specifies the manner in which an IPhysicsElement is rendered.
    /// </summary>
    public enum RenderMode
    {
        /// <summary>
        /// Indicates the IPhysicsElement will be rendered as a solid figure.
        /// </summary>
        Fill,
        /// <summary>
        /// Indicates the IPhysicsElement will be rendered as a set of lines.
        /// </summary>
        Line,
        /// <summary>
        /// Indicates the IPhysicsElement will be rendered as a collection of points.
        /// </summary>
        Point
    }
}
