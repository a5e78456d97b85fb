/*
 * Computes the position and rotation that a layout gives each positional child.
 */
using SlimDX;

namespace MelleVex.Data
{
    public interface ILayoutProvider
    {
        Vector3 GetPositionOfChild(IPositionalElement child);
        Vector3 GetRotationOfChild(IPositionalElement child);
    }
}
