using MelleVex.Data;

namespace Imml
{
    public static class ImmlHelper
    {
        /// <summary>
        /// True when the element sits in a Dock, directly or through its parents.
        /// </summary>
        public static bool IsDocked(ImmlElement element)
        {
            for (ImmlElementCollection parent = element.Parent; parent != null; parent = parent.Parent)
            {
                if (parent is global::Imml.Scene.Layout.Dock)
                    return true;
            }
            return false;
        }
    }
}
