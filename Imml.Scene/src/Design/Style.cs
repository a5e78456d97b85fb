using System;
using MelleVex.Data;

namespace Imml.Scene.Design
{
    /// <summary>
    /// Base IMML Style element
    /// </summary>
    public class Style : ImmlElementBase
    {
    }
}
