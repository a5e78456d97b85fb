/*
 * Derives from the Imml Effect type under this namespace and adds no members.
 */
namespace MelleVex.Imml.Scene.Controls
{
    public class Effect:global::Imml.Scene.Controls.Effect
    {
    }
}
