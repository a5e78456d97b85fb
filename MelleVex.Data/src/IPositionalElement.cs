using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an ImmlElement which has a position in absolute world space.
    /// </summary>
    public interface IPositionalElement : ITransformable, IRuntimeReferencable
    {
        IElementContainer Container { get; set; }
        /// <summary>
        /// Gets the parent ImmlDocument.
        /// </summary>
        ImmlElementCollection Parent { get; set; }

        /// <summary>
        /// Local and world rotation and position are separate settable properties, not derived from
        /// each other by this interface.
        /// </summary>
        Vector3 Rotation { get; set; }
        Vector3 WorldRotation { get; set; }

        Vector3 Position { get; set; }
        Vector3 WorldPosition { get; set; }

        /// <summary>
        /// Gets the local axis aligned bounding box.
        /// </summary>
        BoundingBox BoundingBox { get; }

        /// <summary>
        /// Gets the axis aligned bounding box in world space.
        /// </summary>
        BoundingBox WorldBoundingBox { get; }

        /// <summary>
        /// Both velocities are read-only through this interface.
        /// </summary>
        Vector3 LinearVelocity { get; }
        Vector3 AngularVelocity { get; }
    }
}
