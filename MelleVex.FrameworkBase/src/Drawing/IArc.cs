using System;
using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// The IArc is a basic shape that samples a section from a circle.
    /// </summary>
    public interface IArc : IDrawable
    {
        #region Properties

        /// <summary>
        /// Gets or sets the bounds.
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
        /// Gets or sets up direction of the arc's local coordinate system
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
        /// Gets or sets the start angle.
        /// </summary>
        /// <value>The start angle.</value>
        float StartAngle { get; set; }

        /// <summary>
        /// Gets or sets the sweep angle.
        /// </summary>
        /// <value>The sweep angle.</value>
        float SweepAngle { get; set; }

        #endregion Properties
    }
}
