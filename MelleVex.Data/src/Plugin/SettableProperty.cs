/*
 * Pairs a target name with a key string, both settable.
 */
namespace MelleVex.Data.Plugin
{
    public class SettableProperty
    {
        public string Target { get; set; }
        public string Key { get; set; }
    }
}
