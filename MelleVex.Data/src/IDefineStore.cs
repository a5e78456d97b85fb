/*
 * Element collection that also keeps named values, read and written by string key.
 */
using System.Collections.Generic;

namespace MelleVex.Data
{
    public interface IDefineStore : IImmlElementCollection
    {
        object Get(string key);
        void Set(string key, object value);
        Dictionary<string, object> Defines { get; }
    }
}
