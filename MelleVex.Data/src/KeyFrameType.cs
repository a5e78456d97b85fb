namespace MelleVex.Data
{
    ///<summary>
    ///Represents the operation type of the frame.
    ///</summary>
    public enum KeyFrameType
    {
        /// <summary>
        /// Indicates the operation represents a position change.
        /// </summary>
        Position,
        /// <summary>
        /// Indicates the operation represents a rotation change.
        /// </summary>
        Rotation,
        /// <summary>
        /// Indicates the operation represents a size change.
        /// </summary>
        Size
    }
}
