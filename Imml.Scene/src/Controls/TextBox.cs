using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML TextBox element: a Text whose value the user edits
    /// </summary>
    public class TextBox : Text
    {
    }
}
