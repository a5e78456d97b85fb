using System;

namespace MelleVex.Data
{
    /// <summary>
    /// Event arguments that name the event they belong to.
    /// </summary>
    public class EventArgsBase : EventArgs
    {
        public EventType Event { get; set; }
    }

    /// <summary>
    /// Custom data handed to a script with an event.
    /// </summary>
    public class EventData
    {
        public object Data { get; set; }
    }

    /// <summary>
    /// The reply to a network acquire or release of an element.
    /// </summary>
    public class NetworkUseData
    {
    }
}
