/*
 * Holds a package's IMML text along with a string-to-string mapping table, which starts out empty.
 */
using MelleVex.Data.Collections;

namespace MelleVex.Imml.Package {
    public class Manifest {
        public string Imml { get; set; }
        public ThreadSafeDictionary<string, string> Mappings { get; set; }

        public Manifest() {
            Mappings = new ThreadSafeDictionary<string, string>();
        }
    }
}
