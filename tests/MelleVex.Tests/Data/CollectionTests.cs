using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using MelleVex.Data.Collections;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class CollectionTests
    {
        [Fact]
        public void DictionaryRaisesItsEventsAndRejectsReplacingUnknownKeys()
        {
            var dict = new ThreadSafeDictionary<string, int>();
            var actions = new List<NotifyCollectionChangedAction>();
            var properties = new List<string>();
            dict.CollectionChanged += (s, e) => actions.Add(e.Action);
            dict.PropertyChanged += (s, e) => properties.Add(e.PropertyName);

            dict.Add("a", 1);
            dict["a"] = 2;
            dict.Remove("a");

            Assert.Equal(new[] { NotifyCollectionChangedAction.Add, NotifyCollectionChangedAction.Replace,
                NotifyCollectionChangedAction.Reset }, actions.ToArray());
            Assert.Contains("Count", properties);
            Assert.Throws<KeyNotFoundException>(() => dict["b"] = 1);
            Assert.Throws<KeyNotFoundException>(() => dict.Remove("b"));
        }

        [Fact]
        public void DictionaryRoundTripsThroughXml()
        {
            var dict = new ThreadSafeDictionary<string, int>();
            dict.Add("one", 1);
            dict.Add("two", 2);
            var serializer = new XmlSerializer(typeof(ThreadSafeDictionary<string, int>));
            var writer = new StringWriter();

            serializer.Serialize(writer, dict);
            var back = (ThreadSafeDictionary<string, int>)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal(2, back.Count);
            Assert.Equal(1, back["one"]);
            Assert.Equal(2, back["two"]);
        }

        [Fact]
        public void TwoWayDictionaryKeepsTheReverseMapThroughRemoveAndClear()
        {
            var dict = new TwoWayThreadSafeDictionary<string, string>();
            dict.Add("k1", "v1");
            dict.Add("k2", "v2");

            Assert.Equal("k2", dict.GetKey("v2"));
            dict.Remove("k1");
            Assert.False(dict.ContainsValue("v1"));
            dict.Clear();
            Assert.False(dict.ContainsValue("v2"));
            dict.Add("k3", "v2");
            Assert.Equal("k3", dict.GetKey("v2"));
        }

        [Fact]
        public void TwoWayDictionaryRejectsADuplicateKeyOrValueWithoutStoringHalfOfIt()
        {
            var dict = new TwoWayThreadSafeDictionary<string, string>();
            dict.Add("k1", "v1");

            Assert.Throws<ArgumentException>(() => dict.Add("k2", "v1"));
            Assert.Throws<ArgumentException>(() => dict.Add("k1", "v2"));
            Assert.False(dict.ContainsKey("k2"));
            Assert.False(dict.ContainsValue("v2"));
            Assert.Equal("k1", dict.GetKey("v1"));
        }

        [Fact]
        public void ClearThatAHandlerAbortsStillEmptiesBothMapsAndFreesTheLock()
        {
            var dict = new TwoWayThreadSafeDictionary<string, string>();
            dict.Add("k1", "v1");
            dict.CollectionChanged += (s, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                    throw new InvalidOperationException();
            };

            Assert.Throws<InvalidOperationException>(() => dict.Clear());

            // Another thread must get the writer lock, and the value is free again.
            Exception failure = null;
            var other = new Thread(() => { try { dict.Add("k2", "v1"); } catch (Exception ex) { failure = ex; } });
            other.IsBackground = true;
            other.Start();
            Assert.True(other.Join(5000));
            Assert.Null(failure);
            Assert.Equal("k2", dict.GetKey("v1"));
        }

        [Fact]
        public void ListAddsRemovesAndEnumeratesUnderItsReadLock()
        {
            var list = new ThreadSafeList<int>();
            list.Add(1);
            list.Add(2);
            list.Add(3);
            list.Remove(2);

            var seen = new List<int>();
            list.AcquireReadLock();
            foreach (int i in list)
                seen.Add(i);
            list.ReleaseReadLock();

            Assert.Equal(new[] { 1, 3 }, seen);
            Assert.True(list.Contains(3));
            Assert.Equal(3, list[1]);
        }

        [Fact]
        public void QueueIsFirstInFirstOut()
        {
            var queue = new ThreadSafeQueue<string>();
            queue.Enqueue("a");
            queue.Enqueue("b");

            Assert.Equal("a", queue.Dequeue());
            Assert.Equal("b", queue.Dequeue());
            Assert.Equal(0, queue.Count);
        }

        [Fact]
        public async Task DequeueOnAnEmptyQueueThrowsAndLeavesTheLockFree()
        {
            var queue = new ThreadSafeQueue<int>(1000);

            Assert.Throws<InvalidOperationException>(() => queue.Dequeue());

            // Another thread must still get the writer lock within the timeout.
            await Task.Run(() => queue.Enqueue(5));
            Assert.Equal(5, queue.Dequeue());
        }
    }
}
