namespace MelleVex.Data
{
    /// <summary>
    /// Represents the multi sampling level to use within a design.
    /// </summary>
    public enum MultiSampleLevel
    {
        /// <summary>
        /// Indicates multisampling is not enabled.
        /// </summary>
        None,
        /// <summary>
        /// Indicates to sample 2x the area of each pixel.
        /// </summary>
        Two,
        /// <summary>
        /// Indicates to sample 4x the area of each pixel.
        /// </summary>
        Four,
        /// <summary>
        /// Indicates to sample 8x the area of each pixel.
        /// </summary>
        Eight,
        /// <summary>
        /// Indicates to sample 16x the area of each pixel.
        /// </summary>
        Sixteen
    }
}
