/*
 * Holds an element's triggers, grouped into one list per event type.
 */
using MelleVex.Data.Collections;

namespace MelleVex.Data
{
    public interface ITriggerable
    {
        ThreadSafeDictionary<EventType, ThreadSafeList<Trigger>> Triggers { get; set; }
    }
}
