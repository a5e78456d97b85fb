/*
 * Adds no members to the library TextBox; only the namespace differs.
 */
namespace MelleVex.Imml.Scene.Controls
{
    public class TextBox : global::Imml.Scene.Controls.TextBox
    {
    }
}
