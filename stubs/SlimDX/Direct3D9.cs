// Stand-in for SlimDX's Direct3D9 device and meshes (a Windows-only DirectX library that no
// registry serves). It draws nothing: each call writes one line to the console, so a run shows
// what the renderer asked for.
namespace SlimDX.Direct3D9 {
    using System;
    using System.Globalization;

    [Flags]
    public enum ClearFlags {
        None = 0,
        Target = 1,
        ZBuffer = 2,
        Stencil = 4
    }

    public struct AttributeRange {
        public int AttribId;
        public int FaceStart;
        public int FaceCount;
        public int VertexStart;
        public int VertexCount;
    }

    public class Device : IDisposable {
        public void Clear(ClearFlags flags, Color4 color, float zdepth, int stencil) {
            Console.WriteLine("Device.Clear {0} colour {1} depth {2} stencil {3}", flags, color, zdepth, stencil);
        }

        public void BeginScene() {
            Console.WriteLine("Device.BeginScene");
        }

        public void EndScene() {
            Console.WriteLine("Device.EndScene");
        }

        public void Dispose() { }
    }

    public class Mesh : IDisposable {
        private readonly string _Description;

        public Device Device { get; private set; }

        private Mesh(Device device, string description) {
            Device = device;
            _Description = description;
            Console.WriteLine("Mesh.Create {0}", description);
        }

        public static Mesh CreateBox(Device device, float width, float height, float depth) {
            return new Mesh(device, Describe("Box", "width", width, "height", height, "depth", depth));
        }

        public static Mesh CreateCylinder(Device device, float radius1, float radius2, float length, int slices, int stacks) {
            return new Mesh(device, Describe("Cylinder", "radius1", radius1, "radius2", radius2, "length", length) + " slices " + slices + " stacks " + stacks);
        }

        public static Mesh CreateSphere(Device device, float radius, int slices, int stacks) {
            return new Mesh(device, Describe("Sphere", "radius", radius) + " slices " + slices + " stacks " + stacks);
        }

        public AttributeRange[] GetAttributeTable() {
            return new[] { new AttributeRange() };
        }

        public void DrawSubset(int subset) {
            Console.WriteLine("Mesh.DrawSubset {0} of {1}", subset, _Description);
        }

        public override string ToString() {
            return _Description;
        }

        public void Dispose() { }

        private static string Describe(string shape, params object[] namesAndValues) {
            var text = shape;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                text += string.Format(CultureInfo.InvariantCulture, " {0} {1}", namesAndValues[i], namesAndValues[i + 1]);
            return text;
        }
    }
}
