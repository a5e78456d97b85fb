using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using MelleVex.Data;
using MelleVex.Data.EventArg;
using MelleVex.Data.Exceptions;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class ElementTreeTests
    {
        [Fact]
        public void AddLookUpRemoveAndClearRaiseTheirEvents()
        {
            var root = new ImmlElementCollection();
            var actions = new List<CollectionChangeAction>();
            root.ElementCollectionChanged += (s, e) => actions.Add(e.Action);
            var first = new ImmlElement { Name = "box" };
            var second = new ImmlElement { Name = "box" };

            string id1 = root.Add(first);
            string id2 = root.Add(second);

            Assert.Equal("box1", second.Name);
            Assert.Same(second, root.GetElementByName("box1"));
            Assert.Same(first, root.GetElementByID(id1));
            Assert.Same(root, first.Parent);

            root.Remove(id1);
            Assert.False(root.ContainsID(id1));
            Assert.False(root.ContainsName("box"));
            root.Clear();
            Assert.False(root.HasChildElements);
            Assert.Equal(new[] { CollectionChangeAction.Add, CollectionChangeAction.Add,
                CollectionChangeAction.Remove, CollectionChangeAction.Refresh }, actions.ToArray());
        }

        private class QuickCollection : ImmlElementCollection
        {
            public QuickCollection() { _Timeout = 100; }
        }

        [Fact]
        public void ClearThatCannotGetTheLockReportsTheTimeout()
        {
            var root = new QuickCollection();
            root.Add(new ImmlElement { Name = "box" });
            var held = new ManualResetEvent(false);
            var done = new ManualResetEvent(false);
            var reader = new Thread(() => { root.AcquireReadLock(); held.Set(); done.WaitOne(); root.ReleaseReadLock(); });
            reader.Start();
            held.WaitOne();

            var ex = Assert.ThrowsAny<Exception>(() => root.Clear());
            done.Set();
            reader.Join();

            Assert.Contains("AcquireWriterLock", ex.StackTrace);
            Assert.True(root.ContainsName("box"));
        }

        [Fact]
        public void IdsCarryTheCollectionPathAndCount()
        {
            var root = new ImmlElementCollection();
            var group = new ImmlElementCollection();
            root.Add(new ImmlElement());
            root.Add(group);
            var leaf = new ImmlElement();
            group.Add(leaf);

            Assert.Equal(root.ID + ".1", group.ID);
            Assert.Equal(root.ID + ".1.0", leaf.ID);
            Assert.DoesNotContain(".", root.ID);
        }

        [Fact]
        public void NameTakenByAnAncestorsChildIsRenamed()
        {
            var root = new ImmlElementCollection();
            var group = new ImmlElementCollection();
            root.Add(new ImmlElement { Name = "lamp" });
            root.Add(group);
            var lamp = new ImmlElement { Name = "lamp" };

            group.Add(lamp);

            Assert.Equal("lamp1", lamp.Name);
        }

        [Fact]
        public void RenamingAnElementMovesItsNameLookup()
        {
            var root = new ImmlElementCollection();
            var e = new ImmlElement { Name = "old" };
            root.Add(e);

            e.Name = "new";

            Assert.Same(e, root.GetElementByName("new"));
            Assert.False(root.ContainsName("old"));
        }

        [Fact]
        public void LookupRecursesIntoNestedCollectionsAndThrowsWhenMissing()
        {
            var root = new ImmlElementCollection();
            var group = new ImmlElementCollection();
            var inner = new ImmlElementCollection();
            root.Add(group);
            group.Add(inner);
            var deep = new ImmlElement { Name = "deep" };
            inner.Add(deep);

            Assert.Same(deep, root.GetElementByName("deep"));
            Assert.Same(deep, root.GetElementByID(deep.ID));
            Assert.True(root.ContainsID(deep.ID));
            Assert.Throws<ElementNotFoundException>(() => root.GetElementByName("none"));
            Assert.Throws<ElementNotFoundException>(() => root.GetElementByID("none"));
        }

        [Fact]
        public void AnElementBlankedOnANameClashCanBeRemoved()
        {
            // The group renames "a" to "a1", the root renames that to "a11", which the group holds.
            var root = new ImmlElementCollection();
            var group = new ImmlElementCollection();
            root.Add(group);
            root.Add(new ImmlElement { Name = "a1" });
            group.Add(new ImmlElement { Name = "a" });
            group.Add(new ImmlElement { Name = "a11" });
            var blanked = new ImmlElement { Name = "a" };
            group.Add(blanked);
            Assert.Equal(string.Empty, blanked.Name);

            group.Remove(blanked.ID);

            Assert.False(group.ContainsID(blanked.ID));
        }

        [Fact]
        public void DefinesAreStoredAndKeptByClone()
        {
            var e = new ImmlElement();
            e.Set("speed", 3);
            e.Set("speed", 4);

            var clone = (ImmlElement)e.Clone();
            clone.Set("colour", "red");

            Assert.Equal(4, e.Get<int>("speed"));
            Assert.Null(e.Get("colour"));
            Assert.Equal(4, clone.Get<int>("speed"));
            Assert.Equal("red", clone.Get("colour"));
        }
    }
}
