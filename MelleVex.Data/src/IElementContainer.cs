using SlimDX;
using MelleVex.Data.Collections;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an ImmlElement which can contain other IPositionalElements.
    /// </summary>
    public interface IElementContainer : IPositionalElement, ITransformable, IRuntimeReferencable
    {
        /// <summary>
        /// Gets or sets the children of the IElementContainer instance.
        /// </summary>
        ThreadSafeList<IPositionalElement> Children { get; set; }
    }
}
