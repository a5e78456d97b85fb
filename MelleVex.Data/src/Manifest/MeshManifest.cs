/*
 * Describes a mesh: texture map names per channel, rotation, scale, centre offset, dimensions, the
 * animation flag and list, the auto-centre flag, the file extension and texture mappings.
 * IsRegularTexture separates ordinary textures from the bump and normal maps.
 */
using System.Collections.Generic;
using SlimDX;

namespace MelleVex.Data.Manifest
{
    public class MeshManifest : ManifestBase
    {
        public string AlphaMap { get; set; }
        public string BumpMap { get; set; }
        public string DetailMap { get; set; }
        public string EmissiveMap { get; set; }
        public string HeightMap { get; set; }
        public string LightMap { get; set; }
        public string NormalMap { get; set; }
        public string SpecularMap { get; set; }

        public Vector3 Rotation { get; set; }
        public Vector3 Scale { get; set; }

        private Vector3 _CentreOffset;
        public Vector3 CentreOffset
        {
            get { return _CentreOffset; }
            set { _CentreOffset = value; }
        }

        private Vector3 _Dimensions;
        public Vector3 Dimensions
        {
            get { return _Dimensions; }
            set { _Dimensions = value; }
        }

        private bool _IsAnimated;
        public bool IsAnimated
        {
            get { return _IsAnimated; }
            set { _IsAnimated = value; }
        }

        public List<Animation> Animations { get; set; }

        private bool _AutoCentre;
        public bool AutoCentre
        {
            get { return _AutoCentre; }
            set { _AutoCentre = value; }
        }

        private string _Extension;
        public string Extension
        {
            get { return _Extension; }
            set { _Extension = value; }
        }

        private List<TextureMapping> _Mappings;
        public List<TextureMapping> Mappings
        {
            get { return _Mappings; }
            set { _Mappings = value; }
        }

        /// <summary>
        /// Starts with empty Mappings and Animations lists; the map names stay null.
        /// </summary>
        public MeshManifest()
        {
            _Mappings = new List<TextureMapping>();
            Animations = new List<Animation>();
        }

        /// <summary>
        /// Keeps the caller's list itself, so later changes to that list show here. Animations
        /// stays null with this constructor.
        /// </summary>
        public MeshManifest(List<TextureMapping> mappings)
        {
            _Mappings = mappings;
        }

        /// <summary>
        /// A name equal to BumpMap or NormalMap is not regular; any other name is, the specular map
        /// included. For example, NormalMap "rock_n.png" makes "rock_n.png" irregular. A null name
        /// gives false while either map is unset.
        /// </summary>
        public bool IsRegularTexture(string texName)
        {
            if (BumpMap == texName)
                return false;

            if (NormalMap == texName)
                return false;

            return true;
        }
    }
}
