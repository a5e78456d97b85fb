namespace MelleVex.Data
{
    /// <summary>
    /// Represents the tesseslation complexity of a Primitive element.
    /// </summary>
    public enum PrimitiveComplexity
    {
        /// <summary>
        /// Represents a Primitive with very low complexity.
        /// </summary>
        VeryLow,
        /// <summary>
        /// Represents a Primitive with low complexity.
        /// </summary>
        Low,
        /// <summary>
        /// Represents a Primitive with medium complexity.
        /// </summary>
        Medium,
        /// <summary>
        /// Represents a Primitive with high complexity.
        /// </summary>
        High,
        /// <summary>
        /// Represents a Primitive with very high complexity.
        /// </summary>
        VeryHigh
    }
}
