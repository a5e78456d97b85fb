/*
 * Positional element with size, original size, pivot and shadow casting, plus both a settable
 * Visible flag and a read-only IsVisible state.
 */
using SlimDX;

namespace MelleVex.Data
{
    public interface IVisibleElement : IPositionalElement
    {
        Vector3 OriginalSize { get; }
        Vector3 Size { get; set; }
        Vector3 Pivot { get; set; }
        bool Visible { get; set; }

        bool IsVisible { get; }

        bool CastShadows { get; set; }
    }
}
