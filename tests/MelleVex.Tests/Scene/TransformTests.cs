using System;
using Imml.Scene.Controls;
using SlimDX;
using Xunit;

namespace MelleVex.Tests.Scene
{
    public class TransformTests
    {
        // What a render engine reports as the mesh size on load (MelleVex.Imml's Model takes it from GetOriginalSize).
        class LoadedPrimitive : Primitive
        {
            public LoadedPrimitive(Vector3 originalSize)
            {
                _OriginalSize = originalSize;
            }
        }

        static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Math.Abs(expected.X - actual.X) < 1e-4 && Math.Abs(expected.Y - actual.Y) < 1e-4 && Math.Abs(expected.Z - actual.Z) < 1e-4,
                "expected " + expected.X + "," + expected.Y + "," + expected.Z + " got " + actual.X + "," + actual.Y + "," + actual.Z);
        }

        [Fact]
        public void PositionRotationAndMatrixFollowTheParent()
        {
            Primitive parent = new Primitive() { Position = new Vector3(2, 0, 0), Rotation = new Vector3(0, 1, 0) };
            Camera child = new Camera() { Position = new Vector3(3, 1, 0), Rotation = new Vector3(0, 0.5f, 0) };
            parent.Add(child);

            Near(new Vector3(3, 1, 0), child.Position);

            // world rotation is the sum along the chain, and setting it stores the difference
            Near(new Vector3(0, 1.5f, 0), child.WorldRotation);
            child.WorldRotation = new Vector3(0, 2, 0);
            Near(new Vector3(0, 1, 0), child.Rotation);

            // with no parent rotation the world position is the parent's plus the child's
            parent.Rotation = Vector3.Zero;
            child.Rotation = Vector3.Zero;
            Near(new Vector3(5, 1, 0), child.WorldPosition);
            Near(new Vector3(5, 1, 0), child.Matrix.Translation);

            child.WorldPosition = new Vector3(10, 0, 0);
            Near(new Vector3(8, 0, 0), child.Position);

            // moving the parent moves the child's matrix
            parent.Position = new Vector3(4, 0, 0);
            Near(new Vector3(12, 0, 0), child.Matrix.Translation);
        }

        [Fact]
        public void SizeScaleAndVisibilityFollowTheParent()
        {
            LoadedPrimitive parent = new LoadedPrimitive(new Vector3(1)) { Size = new Vector3(1) };
            LoadedPrimitive child = new LoadedPrimitive(new Vector3(2)) { Size = new Vector3(4, 2, 1), Position = new Vector3(1, 0, 0) };
            parent.Add(child);
            parent.Load();
            child.Load();

            // scale is size over original size
            Near(new Vector3(2, 1, 0.5f), child.Scale);
            Near(new Vector3(1, 0, 0), child.Matrix.Translation);

            // the parent doubles after loading: the child grows with it and its offset is scaled
            parent.Size = new Vector3(2);
            Near(new Vector3(2), parent.Scale);
            Near(new Vector3(2, 0, 0), child.Matrix.Translation);
            Near(new Vector3(8, 4, 2), child.Size);

            // a change on one axis alone carries through as well
            parent.Size = new Vector3(2, 4, 2);
            Near(new Vector3(2, 0, 0), child.Matrix.Translation);
            Near(new Vector3(8, 8, 2), child.Size);

            parent.Visible = false;
            Assert.True(child.Visible);
            Assert.False(child.IsVisible);
        }

        [Fact]
        public void ANonVisibleParentTakesOverFromAVisibleOne()
        {
            LoadedPrimitive parent = new LoadedPrimitive(new Vector3(1)) { Size = new Vector3(1) };
            LoadedPrimitive child = new LoadedPrimitive(new Vector3(1)) { Size = new Vector3(1), Position = new Vector3(1, 0, 0) };
            parent.Add(child);
            parent.Load();
            child.Load();
            parent.Size = new Vector3(2);
            Near(new Vector3(2, 0, 0), child.Matrix.Translation);

            // under a camera the parent's scale no longer applies, and a world position goes through the camera
            Camera camera = new Camera() { Position = new Vector3(5, 0, 0) };
            camera.Add(child);
            Near(new Vector3(1, 0, 0), child.Position);
            Assert.Equal(2f, child.Matrix.M11, 3);
            child.WorldPosition = new Vector3(8, 0, 0);
            Near(new Vector3(8, 0, 0), child.Matrix.Translation);
        }

        [Fact]
        public void AnOriginalSizeOfZeroKeepsScaleOne()
        {
            Primitive p = new Primitive() { Size = new Vector3(3, 3, 3) };

            Near(new Vector3(1), p.Scale);
        }
    }
}
