/*
 * Keyed resource source: checks for a key and returns its content as a MemoryStream.
 */
using System.IO;

namespace MelleVex.Data
{
    public interface IResource
    {
        bool Contains(string key);
        MemoryStream GetResource(string key);
    }
}
