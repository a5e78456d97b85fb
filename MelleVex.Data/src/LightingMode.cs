namespace MelleVex.Data
{
    /// <summary>
    /// Represents the mode of lighting in a design.
    /// </summary>
    public enum LightingMode
    {
        /// <summary>
        /// Allows light to map to a surface, providing the surface has the necessary information
        /// in the material (speuclar map) and texture file (normal map).
        /// </summary>
        Bumpmap,
        /// <summary>
        /// The application will manage the number of lights to ensure performance.
        /// </summary>
        Managed,
        /// <summary>
        /// No lighting will be rendered in the scene, regardless of the number of lights.
        /// </summary>
        None,
        /// <summary>
        /// All lights will be rendered in the scene, regardless of the performance impact.
        /// </summary>
        Normal
    }
}
