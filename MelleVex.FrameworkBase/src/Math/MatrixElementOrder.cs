namespace MelleVex.FrameworkBase.Math
{
    /// <summary>
    /// Represents the element ordering of a Matrix. Because the ordering is implementation specific, it
    /// cannot be assumed tha a FrameworkBase.Math.Matrix will have a single element packing order accross
    /// implementations.
    /// </summary>
    public enum MatrixElementOrder
    {
        /// <summary>
        /// Matrix elements are packed in column major order
        /// </summary>
        ColumnMajor,
        /// <summary>
        /// Matrix elements are packed in row major order
        /// </summary>
        RowMajor
    }
}
