/*
 * Builds a Direct3D mesh for one scene primitive from its type and size and wraps it in a
 * MeshEntity that the renderer adds to its components. Device must be assigned before Create is
 * called, because every mesh is built on it.
 */
namespace ImmlPad.Renderer.DirectX {
    using System;
    using SampleFramework;
    using SlimDX.Direct3D9;
    using MelleVex.Data;
    using Imml.Scene.Controls;

    public class Factory {
        public Device Device { get; set; }

        /// <summary>
        /// Size.X is the diameter for the round shapes, so a Size.X of 2 gives radius 1. Size.Y is
        /// their height, and the sphere uses only X. The cone is a cylinder whose first end has a
        /// radius of .01 instead of X/2. Any other type throws before a mesh is built.
        /// </summary>
        internal MeshEntity Create(Primitive prim) {
            switch (prim.Type) {
                case MelleVex.Data.PrimitiveType.Box:
                    var boxMesh = Mesh.CreateBox(Device, prim.Size.X, prim.Size.Y, prim.Size.Z);
                    return new MeshEntity(boxMesh);
                case MelleVex.Data.PrimitiveType.Cylinder:
                    var cylinderMesh = Mesh.CreateCylinder(Device, prim.Size.X/2, prim.Size.X/2, prim.Size.Y, 8, 8);
                    return new MeshEntity(cylinderMesh);
                case MelleVex.Data.PrimitiveType.Cone:
                    var coneMesh = Mesh.CreateCylinder(Device, .01f, prim.Size.X/2, prim.Size.Y, 8, 8);
                    return new MeshEntity(coneMesh);
                case MelleVex.Data.PrimitiveType.Sphere:
                    var sphereMesh = Mesh.CreateSphere(Device, prim.Size.X/2, 8, 8);
                    return new MeshEntity(sphereMesh);
                default:
                    throw new Exception("Invalid prim");
            }
        }
    }
}
