/*
 * Collection of resource sources that can be added and removed.
 */
namespace MelleVex.Data
{
    public interface IResourceStore
    {
        void AddResource(IResource resource);
        void RemoveResource(IResource resource);
    }
}
