using System;
using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// The IRegion is basic shape that method provides a functional n-point region which can
    /// be used to construct path / stroke.
    /// </summary>
    public interface IRegion : IDrawable
    {
        #region Properties

        /// <summary>
        /// Gets or sets the region bounds.
        /// </summary>
        /// <value>The bounds.</value>
        [Obsolete("Use a combination of Position, Rotation and Size instead")]
        Vector3 Minimum { get; set; }

        /// <summary>
        /// Gets or sets the maximum.
        /// </summary>
        /// <value>The maximum.</value>
        [Obsolete("Use a combination of Position, Rotation and Size instead")]
        Vector3 Maximum { get; set; }

        /// <summary>
        /// Gets or sets up direction of the region's local coordinate system.
        /// </summary>
        [Obsolete("Use a combination of Position, Rotation and Size instead")]
        Vector3 Up { get; set; }

        /// <summary>
        /// Gets or sets the position.
        /// </summary>
        /// <value>The position.</value>
        Vector3 Position { get; set; }

        /// <summary>
        /// Gets or sets the rotation.
        /// </summary>
        /// <value>The rotation.</value>
        Vector3 Rotation { get; set; }

        /// <summary>
        /// Gets or sets the size.
        /// </summary>
        /// <value>The size.</value>
        Vector3 Size { get; set; }

        /// <summary>
        /// Gets or sets the fill.
        /// </summary>
        /// <value>The fill.</value>
        Color3 Fill { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is closed.
        /// </summary>
        /// <value><c>true</c> if this instance is closed; otherwise, <c>false</c>.</value>
        bool IsClosed { get; set; }

        #endregion Properties

        #region Public methods

        /// <summary>
        /// Adds the vertex.
        /// </summary>
        /// <param name="newVertex">The new vertex.</param>
        /// <returns>Index of the new vertex.</returns>
        int AddVertex(Vector2 newVertex);

        /// <summary>
        /// Removes the vertex.
        /// </summary>
        /// <param name="vertIndex">Index of the vert.</param>
        bool RemoveVertex(int vertIndex);

        /// <summary>
        /// Does this region contains a vertex with the specified index?
        /// </summary>
        /// <param name="vertIndex">Index of the vertex to find.</param>
        /// <returns></returns>
        bool HasVertex(int vertIndex);

        /// <summary>
        /// Gets the specified vertex.
        /// </summary>
        /// <param name="vertIndex">Index of the vert.</param>
        Vector2 GetVertex(int vertIndex);

        /// <summary>
        /// Sets the specified vertex.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="vertex">The vertex.</param>
        bool SetVertex(int index, Vector2 vertex);

        /// <summary>
        /// Clears the vertices.
        /// </summary>
        void ClearVertices();

        /// <summary>
        /// Creates a copy of this region.
        /// </summary>
        /// <returns>The copy.</returns>
        object Clone();

        #endregion Public methods
    }
}
