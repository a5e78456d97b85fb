using MelleVex.Common;

namespace MelleVex.Imml
{
    /// <summary>
    /// An element that works through the park engine the caller hands in.
    /// </summary>
    public interface IParkObject
    {
        void SetParkEngine(IParkEngine parkEngine);
    }
}
