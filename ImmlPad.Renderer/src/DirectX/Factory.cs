namespace ImmlPad.Renderer.DirectX {
    using System;
    using SampleFramework;
    using SlimDX.Direct3D9;
    using MelleVex.Data;
    using Imml.Scene.Controls;

    public class Factory {
        public Device Device { get; set; }

        /// <summary>
        /// Builds one mesh on Device, which must be set first. Size.X is the diameter of round
        /// shapes, and only Box reads Size.Z. Unknown types throw.
        /// </summary>
        internal MeshEntity Create(Primitive prim) {
            switch (prim.Type) {
                case MelleVex.Data.PrimitiveType.Box:
                    var bMesh = Mesh.CreateBox(Device, prim.Size.X, prim.Size.Y, prim.Size.Z);
                    return new MeshEntity(bMesh);
                case MelleVex.Data.PrimitiveType.Cylinder:
                    var cMesh = Mesh.CreateCylinder(Device, prim.Size.X/2, prim.Size.X/2, prim.Size.Y, 8, 8);
                    return new MeshEntity(cMesh);
                case MelleVex.Data.PrimitiveType.Cone:
                    // The narrow end has radius 0.01, not 0. With Size.X = 2 and Size.Y = 3 this
                    // gives radii 0.01 and 1 and length 3.
                    var cyMesh = Mesh.CreateCylinder(Device, .01f, prim.Size.X/2, prim.Size.Y, 8, 8);
                    return new MeshEntity(cyMesh);
                case MelleVex.Data.PrimitiveType.Sphere:
                    var sMesh = Mesh.CreateSphere(Device, prim.Size.X/2, 8, 8);
                    return new MeshEntity(sMesh);
                default:
                    throw new Exception("Invalid prim");
            }
        }
    }
}
