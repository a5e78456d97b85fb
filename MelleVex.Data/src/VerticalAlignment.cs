namespace MelleVex.Data
{
    /// <summary>
    /// Specifies the vertical alignment characteristic of an element.
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// Align to the top of the parent.
        /// </summary>
        Top,
        /// <summary>
        /// Align to the vertical centre of the parent.
        /// </summary>
        Centre,
        /// <summary>
        /// Align to the bottom of the parent.
        /// </summary>
        Bottom,
        /// <summary>
        /// Attempts to fill the parent in the vertical space.
        /// </summary>
        Stretch
    }
}
