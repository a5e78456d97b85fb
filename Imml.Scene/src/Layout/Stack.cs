using Imml.Scene.Controls.Base;

namespace Imml.Scene.Layout
{
    /// <summary>
    /// Base IMML Stack element: lays its children out one above another
    /// </summary>
    public class Stack : PositionalElementCollection
    {
    }
}
