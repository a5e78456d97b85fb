using SlimDX;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an element which can have it's transform (position, rotation
    /// or scale) changed and calculated into a Matrix instance.
    /// </summary>
    public interface ITransformable
    {
        /// <summary>
        /// Gets the transformed matrix of this Trasnformable instance.
        /// </summary>
        Matrix Matrix { get; }

        /// <summary>
        /// Performs the necessary operations to apply the instances transformational 
        /// properties as a Matrix object
        /// </summary>
        void ApplyTransform();

        /// <summary>
        /// Gets a value indicating whether this instance is transforming.
        /// </summary>
        bool IsTransforming { get; }
    }
}
