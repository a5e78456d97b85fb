using System;
using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// The IEllipse is a basic shape that provides a functional ellipse.
    /// </summary>
    public interface IEllipse : IDrawable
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
        /// Gets or sets up direction of the ellipse's local coordinate system.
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

        #endregion Properties
    }
}
