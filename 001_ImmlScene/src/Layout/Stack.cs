using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Layout
{
    /// <summary>
    /// Base IMML Stack element: lays its children out one above another
    /// </summary>
    public class Stack : PositionalElementCollection
    {
        /// <summary>
        /// The base element has no engine to hand its transform to; engine-aware elements override this
        /// </summary>
        public override void ApplyTransform()
        {
        }
    }
}
