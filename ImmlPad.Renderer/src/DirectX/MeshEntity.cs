/*
 * Wraps one Direct3D mesh as a game component: each Draw issues one DrawSubset per attribute-table
 * entry, and Update does nothing.
 */
namespace ImmlPad.Renderer.DirectX {
    using SampleFramework;
    using SlimDX.Direct3D9;

    internal class MeshEntity : IGameComponent {
        Mesh _Mesh;

        public MeshEntity(Mesh mesh) {
            _Mesh = mesh;
        }
        public void Draw() {
            // The attribute table is read again on every Draw, and loop index i is passed to
            // DrawSubset as the subset id.
            var attributeCount = _Mesh.GetAttributeTable().Length;
            for (int i = 0; i < attributeCount; i++) {
                _Mesh.DrawSubset(i);
            }
        }

        public void Update(GameTime gameTime) { }
    }
}
