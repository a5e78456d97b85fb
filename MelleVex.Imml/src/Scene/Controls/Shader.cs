/*
 * Adds to the library Shader a settable Vallerel Item and nothing else.
 */
using Vallerel;

namespace MelleVex.Imml.Scene.Controls
{
    public class Shader : global::Imml.Scene.Controls.Shader, IVallerelDescribable
    {
        public Item Item { get; set; }
    }
}
