using System;
using MelleVex.Data;

namespace Imml.Scene.Timers
{
    /// <summary>
    /// Executes an element at its time
    /// </summary>
    public class ExecuteEvent : TimelineEvent
    {
    }
}
