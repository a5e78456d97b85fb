using MelleVex.Data;
using MelleVex.Data.Collections;

namespace MelleVex.Imml
{
    /// <summary>
    /// An element whose child MaterialGroup elements are kept by their Id.
    /// </summary>
    public interface IMaterialAppliable
    {
        ThreadSafeDictionary<int, MaterialGroup> MaterialGroups { get; }

        string Add(ImmlElement element);
    }
}
