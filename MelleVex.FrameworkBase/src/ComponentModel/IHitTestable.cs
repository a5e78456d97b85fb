using MelleVex.FrameworkBase.Math;

namespace MelleVex.FrameworkBase.ComponentModel
{
    /// <summary>
    /// The IHitTestable interface. Objects that implement this interface are able to respond to HitTest messages.
    /// </summary>
    public interface IHitTestable : ITransformable
    {
        /// <summary>
        /// Defines if this snapshot elemennt is being tested by hit test
        /// </summary>
        bool HitTest { get; set; }

        /// <summary>
        /// Gets or sets the bounding box.
        /// </summary>
        /// <value>The bounding box.</value>
        BoundingBox BoundingBox { get; set; }
    }
}
