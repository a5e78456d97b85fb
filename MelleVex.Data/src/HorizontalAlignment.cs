namespace MelleVex.Data
{
    /// <summary>
    /// Specifies the horizontal alignment characteristics of an element.
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// Align to the left of the parent.
        /// </summary>
        Left,
        /// <summary>
        /// Align to the horizontal centre of the parent.
        /// </summary>
        Centre,
        /// <summary>
        /// Align to the right of the parent.
        /// </summary>
        Right,
        /// <summary>
        /// Attempts to fill the parent in the horizontal space.
        /// </summary>
        Stretch
    }
}
