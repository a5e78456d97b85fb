using System;
using MelleVex.Data;
using Imml.Scene.Controls.Base;

namespace Imml.Scene.Controls
{
    /// <summary>
    /// Base IMML Effect element
    /// </summary>
    public class Effect : ImmlReferrableElementBase
    {
    }
}
