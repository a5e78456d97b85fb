
/*
 * Derives from the Imml KeyframeEvent type under this namespace, adding no members.
 */
namespace MelleVex.Imml.Scene.Timers
{
    public class KeyframeEvent : global::Imml.Scene.Timers.KeyframeEvent
    {


    }
}
