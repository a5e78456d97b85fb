namespace MelleVex.Data
{
    /// <summary>
    /// Represents the type of camera which is used to display to the user.
    /// </summary>
    public enum ProjectionType
    {
        /// <summary>
        /// Indicates the user will be presented with an isometric view.
        /// </summary>
        Isometric,
        /// <summary>
        /// Indicates the user will be presented with a perspective view.
        /// </summary>
        Perspective
    }
}
