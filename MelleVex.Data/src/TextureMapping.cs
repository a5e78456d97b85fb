/*
 * Serializable record that ties a texture name to a group and a layer index.
 */
using System;

namespace MelleVex.Data
{
    /// <summary>
    /// Serialization stores the private backing fields _Layer, _Group and _Name.
    /// </summary>
    [Serializable()]
    public class TextureMapping
    {
        private int _Layer;
        public int Layer
        {
            get { return _Layer; }
            set { _Layer = value; }
        }

        private int _Group;
        public int Group
        {
            get { return _Group; }
            set { _Group = value; }
        }

        private string _Name;
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        public TextureMapping()
        {

        }

        /// <summary>
        /// Arguments come group first, then layer, although the fields are declared layer first.
        /// </summary>
        public TextureMapping(int group, int layer, string name)
        {
            _Group = group;
            _Layer = layer;
            _Name = name;
        }
    }
}
