// Stand-in for SlimDX's Direct3D9 device and meshes (a Windows-only DirectX library that no
// registry serves). It draws nothing: each call writes one line to the console, so a run shows
// what the renderer asked for.
namespace SlimDX.Direct3D9 {
    using System;
    using System.Globalization;

    [Flags]
    public enum ClearFlags {
        Target = 1,
        ZBuffer = 2
    }

    /// <summary>
    /// Has no fields in this stub, while SlimDX's AttributeRange carries a subset's attribute id
    /// and its face and vertex ranges.
    /// </summary>
    public struct AttributeRange {
    }

    public class Device {
        public void Clear(ClearFlags flags, Color4 color, float zdepth, int stencil) {
            Console.WriteLine("Device.Clear {0} colour {1} depth {2} stencil {3}", flags, color, zdepth, stencil);
        }

        public void BeginScene() {
            Console.WriteLine("Device.BeginScene");
        }

        public void EndScene() {
            Console.WriteLine("Device.EndScene");
        }
    }

    public class Mesh {
        private readonly string _Description;

        private Mesh(string description) {
            _Description = description;
            Console.WriteLine("Mesh.Create {0}", description);
        }

        /// <summary>
        /// The device argument is ignored here, unlike SlimDX, which builds the mesh on that
        /// device.
        /// </summary>
        public static Mesh CreateBox(Device device, float width, float height, float depth) {
            return new Mesh(Describe("Box", "width", width, "height", height, "depth", depth));
        }

        public static Mesh CreateCylinder(Device device, float radius1, float radius2, float length, int slices, int stacks) {
            return new Mesh(Describe("Cylinder", "radius1", radius1, "radius2", radius2, "length", length, "slices", slices, "stacks", stacks));
        }

        public static Mesh CreateSphere(Device device, float radius, int slices, int stacks) {
            return new Mesh(Describe("Sphere", "radius", radius, "slices", slices, "stacks", stacks));
        }

        public AttributeRange[] GetAttributeTable() {
            return new[] { new AttributeRange() };
        }

        public void DrawSubset(int subset) {
            Console.WriteLine("Mesh.DrawSubset {0} of {1}", subset, _Description);
        }

        private static string Describe(string shape, params object[] namesAndValues) {
            var text = shape;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                text += string.Format(CultureInfo.InvariantCulture, " {0} {1}", namesAndValues[i], namesAndValues[i + 1]);
            return text;
        }
    }
}
