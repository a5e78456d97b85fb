/*
 * Checks the two layout elements on a Park document. A Stack places its children one above another
 * from its own position. A Repeater with Count 3 hands the engine two new copies of its single
 * child.
 */
using System.Linq;
using SlimDX;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Imml.Scene.Layout;
using Xunit;

namespace MelleVex.Tests.Timers
{
    public class LayoutTests
    {
        [Fact]
        public void Stack_PlacesItsVisibleChildrenOneAboveAnother()
        {
            Park park = new Park();
            Stack stack = park.Add(new Stack() { Name = "Stack" });
            Primitive low = new Primitive() { Name = "Low", Size = new Vector3(1, 2, 1) };
            Primitive high = new Primitive() { Name = "High", Size = new Vector3(1, 3, 1) };
            stack.Add(low);
            stack.Add(high);

            // Moving the stack is expected to lay out its children: low (height 2) sits at
            // (1,0,0), and high sits on top of it at y = 0 + 2 = 2.
            stack.Position = new Vector3(1, 0, 0);

            Assert.Equal(new Vector3(1, 0, 0), low.Position);
            Assert.Equal(new Vector3(1, 2, 0), high.Position);
            Assert.Equal(new Vector3(1, 0, 0), stack.Position);
        }

        [Fact]
        public void Repeater_MakesCountLessOneCopiesOfItsChild()
        {
            Park park = new Park();
            Repeater repeater = park.Add(new Repeater() { Name = "Row", Count = 3 });
            Primitive tile = new Primitive() { Name = "Tile", Size = new Vector3(2, 1, 1) };
            repeater.Add(tile);

            repeater.Load();

            // Copies are found through the engine's recorded Load calls: Count 3 less the original
            // tile gives 2, each a new object with the tile's size.
            var copies = park.Render.CallsTo("Load").Select(a => a[0]).OfType<Primitive>().ToList();
            Assert.Equal(2, copies.Count);
            Assert.DoesNotContain(tile, copies);
            Assert.NotSame(copies[0], copies[1]);
            Assert.All(copies, c => Assert.Equal(new Vector3(2, 1, 1), c.Size));
        }
    }
}
