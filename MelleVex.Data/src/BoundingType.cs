namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of bounding which will be applied to an element participating in a physical scene.
    /// </summary>
    public enum BoundingType{
        /// <summary>
        /// Will create a one-to-one bounding box for the element.
        /// </summary>
        /// <remarks>
        /// This will be more precise than other types.
        /// </remarks>
        Box,
        /// <summary>
        /// Will create a convex hull based on the minimum points for a mesh.
        /// </summary>
        ConvexHull,
        /// <summary>
        /// Will create a cylindrical bounding volume.
        /// </summary>
        Cylinder,
        /// <summary>
        /// Will create a spherical bounding volume.
        /// </summary>
        Sphere }
}
