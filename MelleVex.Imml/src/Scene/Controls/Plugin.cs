/*
 * Adds no members to the library Plugin; only the namespace differs.
 */
namespace MelleVex.Imml.Scene.Controls
{
    public class Plugin : global::Imml.Scene.Controls.Plugin
    {
    }
}
