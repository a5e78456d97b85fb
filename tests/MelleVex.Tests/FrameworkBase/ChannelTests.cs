/*
 * Tests the blocking queues UnBoundedChannel and Channel. Items go in with Put or Offer and come
 * out with Take or Poll, in first-in first-out or last-in first-out order depending on
 * ChannelType. Take blocks until an item arrives. Offer and Poll take a timeout and report success
 * as a bool, and Poll also gives the item through an out parameter.
 */
using System;
using System.Threading;
using MelleVex.FrameworkBase.Collections;
using MelleVex.FrameworkBase.Threading.Collections;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class ChannelTests
    {
        [Theory]
        [InlineData(ChannelType.Fifo, new[] { 1, 2, 3 })]
        [InlineData(ChannelType.Lifo, new[] { 3, 2, 1 })]
        public void UnBoundedChannelTakesInItsOrder(ChannelType type, int[] expected)
        {
            var channel = new UnBoundedChannel<int>(type);
            channel.Put(1);
            channel.Put(2);
            // An unbounded channel never fills, so Offer with a zero timeout succeeds.
            Assert.True(channel.Offer(3, TimeSpan.Zero));

            Assert.Equal(expected, new[] { channel.Take(), channel.Take(), channel.Take() });
            Assert.Equal(0, channel.Count);
        }

        [Fact]
        public void UnBoundedChannelPollTimesOutWhenEmpty()
        {
            var channel = new UnBoundedChannel<int>(ChannelType.Fifo);
            int item;

            var started = DateTime.UtcNow;
            Assert.False(channel.Poll(out item, TimeSpan.FromMilliseconds(200)));
            // Checks against 150 rather than 200 ms to allow for timer coarseness, while still
            // showing that Poll waited instead of returning at once.
            Assert.True(DateTime.UtcNow - started >= TimeSpan.FromMilliseconds(150));
            // A failed Poll sets the out value to default, which is 0 for int.
            Assert.Equal(0, item);
        }

        [Fact]
        public void UnBoundedChannelTakeWaitsForAPut()
        {
            var channel = new UnBoundedChannel<string>(ChannelType.Fifo);
            var producer = new Thread(() => { Thread.Sleep(200); channel.Put("late"); });
            producer.Start();

            // Take blocks on the empty channel until the producer puts an item about 200 ms later.
            Assert.Equal("late", channel.Take());
            producer.Join();
        }

        [Fact]
        public void ChannelOfferAndPollReportTheItem()
        {
            var channel = new Channel<string>();
            Assert.True(channel.Offer("a", TimeSpan.Zero));
            channel.Put("b");

            string item;
            Assert.True(channel.Poll(out item, TimeSpan.Zero));
            Assert.Equal("a", item);
            Assert.Equal("b", channel.Take());
            Assert.False(channel.Poll(out item, TimeSpan.Zero));
            // On empty, Poll returns false and sets the out value to null.
            Assert.Null(item);
        }

        [Fact]
        public void ChannelPollTakesANullHead()
        {
            var channel = new Channel<string>();
            channel.Put(null);
            channel.Put("b");

            string item;
            // A null item still counts as taken: the bool result, not the item, tells an empty
            // channel apart from a null head.
            Assert.True(channel.Poll(out item, TimeSpan.Zero));
            Assert.Null(item);
            Assert.Equal("b", channel.Take());
            Assert.Equal(0, channel.Count);
        }

        [Fact]
        public void ChannelTakesNewestFirstWhenLifo()
        {
            var channel = new Channel<int> { Type = ChannelType.Lifo };
            channel.Put(1);
            channel.Put(2);
            channel.Put(3);

            // Type is set through the initialiser, before the first Put, so every Take gives the
            // newest remaining item.
            Assert.Equal(new[] { 3, 2, 1 }, new[] { channel.Take(), channel.Take(), channel.Take() });
        }
    }
}
