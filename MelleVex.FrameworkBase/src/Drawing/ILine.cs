using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// The ILine is a basic shape that provides a functional n-point straight line.
    /// </summary>
    public interface ILine : IDrawable
    {
        #region Properties

        /// <summary>
        /// Gets the number of line segments this line contains.
        /// </summary>
        /// <value>The segments.</value>
        int Segments { get; }

        /// <summary>
        /// Adds the segment.
        /// </summary>
        /// <param name="segment">The segment.</param>
        /// <returns>Id of the new segment.</returns>
        int AddSegment(Vector3 segment);

        /// <summary>
        /// Removes the segment.
        /// </summary>
        /// <param name="segmentId">The segment id.</param>
        void RemoveSegment(int segmentId);

        /// <summary>
        /// Updates the segment.
        /// </summary>
        /// <param name="segmentId">The segment id.</param>
        /// <param name="newValue">The new value.</param>
        void UpdateSegment(int segmentId, Vector3 newValue);

        /// <summary>
        /// Clears this instance.
        /// </summary>
        void Clear();

        #endregion Properties
    }
}
