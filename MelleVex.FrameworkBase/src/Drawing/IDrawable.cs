using System;

namespace MelleVex.FrameworkBase.Drawing
{
    /// <summary>
    /// The IDrawable is the most basic interface for drawing things.
    /// Every shape implements this interface.
    /// </summary>
    public interface IDrawable : IDisposable
    {
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="IDrawable" /> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        bool Visible { get; set; }

        /// <summary>
        /// Gets or sets the stroke.
        /// </summary>
        /// <value>The stroke.</value>
        Color3 Stroke { get; set; }

        /// <summary>
        /// Gets or sets the thickness of the stroke.
        /// </summary>
        /// <value>The stroke thickness.</value>
        float StrokeThickness { get; set; }

        /// <summary>
        /// is the drawable included in the SceneDescription
        /// </summary>
        bool IsDocked { get; set; }

    }
}
