using System.Collections.Generic;

namespace MelleVex.Data.Plugin
{
    /// <summary>
    /// The description of a plugin read from and written to its plugin file.
    /// </summary>
    public class Blueprint
    {
        public string Source { get; set; }
        public string Name { get; set; }
        public bool ScriptVisible { get; set; }
        public List<Dependency> Dependencies { get; set; }

        public Blueprint()
        {
            Dependencies = new List<Dependency>();
        }
    }

    /// <summary>
    /// A file a plugin needs beside its source.
    /// </summary>
    public class Dependency
    {
        public string Source { get; set; }
    }
}
