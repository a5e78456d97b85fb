/*
 * Checks ImmlElementFactory: creating elements with defaults by name, classifying elements, deep
 * cloning, and merging one document into another by name. It also checks how an element keeps a
 * single Network child, a single Physics child and one MaterialGroup per Id.
 */
using System;
using SlimDX;
using MelleVex.Data;
using MelleVex.Imml;
using MelleVex.Imml.Container;
using MelleVex.Imml.Scene.Controls;
using Xunit;

namespace MelleVex.Tests.Imml
{
    public class FactoryTests
    {
        [Fact]
        public void CreateElement_ByName_AppliesDefaults()
        {
            // The string selects the element type. A name with no matching type returns null, as
            // the last assert shows.
            Primitive primitive = (Primitive)ImmlElementFactory.CreateElement("Primitive");
            Sound sound = ImmlElementFactory.CreateSound();

            // Elements from the factory start with networking and physics switched off.
            Assert.False(primitive.Network.Enabled);
            Assert.False(primitive.Physics.Enabled);
            // Group -1 holds a Material from the start.
            Assert.NotNull(primitive.MaterialGroups[-1].Material);
            Assert.False(sound.Network.Enabled);
            Assert.Null(ImmlElementFactory.CreateElement("NoSuchElement"));
        }

        [Fact]
        public void NetworkAndPhysics_NewestChildWins_RemovingItLeavesNone()
        {
            Primitive primitive = ImmlElementFactory.CreatePrimitive();
            Network network = new Network() { Enabled = true };
            Physics physics = new Physics() { Enabled = true };

            // Setting Network and adding a Physics each replace the factory's default child. The
            // Single checks prove no second copy remains.
            primitive.Network = network;
            primitive.Add(physics);

            Assert.Same(network, primitive.Network);
            Assert.Same(physics, primitive.Physics);
            Assert.Single(primitive.Elements, e => e is Network);
            Assert.Single(primitive.Elements, e => e is Physics);
            // Removing the network by ID clears the Network property and leaves Physics alone.
            primitive.Remove(network.ID);
            Assert.Null(primitive.Network);
            Assert.Same(physics, primitive.Physics);
        }

        [Fact]
        public void GetType_ClassifiesElements()
        {
            Assert.Equal(ElementType.Primitive, ImmlElementFactory.GetType(new Primitive()));
            Assert.Equal(ElementType.Plugin, ImmlElementFactory.GetType(new MelleVex.Imml.Scene.Controls.Plugin()));
            Assert.Equal(ElementType.Widget, ImmlElementFactory.GetType(new MelleVex.Imml.Scene.Controls.Widget()));
            // Material has no category of its own and is classed as All.
            Assert.Equal(ElementType.All, ImmlElementFactory.GetType(new Material()));
        }

        [Fact]
        public void Clone_CopiesValuesAndChildrenIntoANewTree()
        {
            Primitive box = ImmlElementFactory.CreatePrimitive();
            box.Name = "Box";
            box.Position = new Vector3(1, 0, 0);
            box.Add(new Text() { Name = "Label", Value = "hi" });

            Primitive clone = (Primitive)ImmlElementFactory.Clone(box);

            Assert.NotSame(box, clone);
            Assert.Equal("Box", clone.Name);
            Assert.Equal(new Vector3(1, 0, 0), clone.Position);
            Text label = (Text)clone.GetElementByName("Label");
            Assert.Equal("hi", label.Value);
            // NotSame confirms that the child was rebuilt in the clone, not shared with the
            // original.
            Assert.NotSame(box.GetElementByName("Label"), label);
        }

        [Fact]
        public void Clone_OfAWeb_GetsItsOwnPhysics()
        {
            Web web = ImmlElementFactory.CreateWeb();
            web.Physics.Enabled = true;

            Web clone = (Web)ImmlElementFactory.Clone(web);
            // Disabling the clone's physics must leave the original's enabled.
            clone.Physics.Enabled = false;

            Assert.NotSame(web.Physics, clone.Physics);
            Assert.True(web.Physics.Enabled);
            // The original's Physics still points back to the original web as its parent.
            Assert.Same(web, web.Physics.Parent);
        }

        [Fact]
        public void Merge_MatchesByName_AddsNewAndRemovesMissing()
        {
            ImmlDocument from = new ImmlDocument();
            from.Add(new Light() { Name = "Lamp", Range = 5f });
            from.Add(new Camera() { Name = "Eye", FOV = 60f });
            ImmlDocument to = new ImmlDocument();
            Light lamp = new Light() { Name = "Lamp" };
            to.Add(lamp);
            to.Add(new Sound() { Name = "Old" });

            // Lamp is matched by name and updated in place, so the same instance now has Range 5.
            // Eye is added and Old, absent from the source, is removed.
            ImmlElementFactory.Copy(from, to);

            Assert.Same(lamp, to.GetElementByName("Lamp"));
            Assert.Equal(5f, lamp.Range);
            Assert.Equal(60f, ((Camera)to.GetElementByName("Eye")).FOV);
            Assert.False(to.ContainsName("Old"));
        }

        [Fact]
        public void Merge_SameNameOfAnotherKind_Throws()
        {
            ImmlDocument from = new ImmlDocument();
            from.Add(new Light() { Name = "Thing" });
            ImmlDocument to = new ImmlDocument();
            to.Add(new Camera() { Name = "Thing" });

            // A name held by a different element type raises exactly Exception, not a subclass.
            Assert.Throws<Exception>(() => ImmlElementFactory.Copy(from, to));
        }

        [Fact]
        public void MaterialGroup_WithTheSameId_ReplacesTheOldOne()
        {
            Model model = ImmlElementFactory.CreateModel();
            MaterialGroup first = new MaterialGroup() { Id = 2 };
            model.Add(first);
            MaterialGroup second = new MaterialGroup() { Id = 2 };
            second.Add(new Material() { Opacity = 0.5f });

            // A group with an Id already present replaces the old group both in MaterialGroups and
            // in Elements.
            model.Add(second);

            Assert.Same(second, model.MaterialGroups[2]);
            Assert.Contains(second, model.Elements);
            Assert.DoesNotContain(first, model.Elements);
            Assert.Equal(0.5f, model.MaterialGroups[2].Material.Opacity);
            Assert.NotNull(model.Material);
        }
    }
}
