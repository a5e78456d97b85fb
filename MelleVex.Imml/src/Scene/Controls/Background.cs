/*
 * Adds no members to the library Background; only the namespace differs.
 */
namespace MelleVex.Imml.Scene.Controls
{
    public class Background : global::Imml.Scene.Controls.Background
    {
    }
}
