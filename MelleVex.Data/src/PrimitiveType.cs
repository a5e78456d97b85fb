namespace MelleVex.Data
{
    /// <summary>
    /// Represents the specific type of Primitive element.
    /// </summary>
    public enum PrimitiveType
    {
        /// <summary>
        /// Represents a Box.
        /// </summary>
        Box,
        /// <summary>
        /// Represents a Cone.
        /// </summary>
        Cone,
        /// <summary>
        /// Represents a Cylinder.
        /// </summary>
        Cylinder,
        /// <summary>
        /// Represents a Plane.
        /// </summary>
        Plane,
        /// <summary>
        /// Represents a Sphere.
        /// </summary>
        Sphere
    }
}
