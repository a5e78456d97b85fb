/*
 * Tests the Raise and ProtectedRaise helpers on the Event delegate types, which carry one or two
 * values to each subscriber along with the sender. Raise works on an event with no subscribers,
 * which means it is an extension method: calling a method of the delegate itself would throw on
 * null. xUnit creates a fresh instance for each test, so subscriptions made in one test do not
 * carry over to another.
 */
using System;
using System.Collections.Generic;
using MelleVex.FrameworkBase.ComponentModel;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class EventTests
    {
        event Event<string> Named;
        event Event<string, int> Scored;

        [Fact]
        public void RaiseHandsTheValuesToEverySubscriber()
        {
            var seen = new List<string>();
            Named += (s, e) => seen.Add("a:" + e.Value);
            Named += (s, e) => seen.Add("b:" + e.Value + (s == this));
            Scored += (s, e) => seen.Add("scored:" + e.Value1 + e.Value2 + (s == this));

            Named.Raise(this, "x");
            Scored.Raise(this, "y", 3);

            // Handlers run in the order they were subscribed, and each receives the sender passed
            // to Raise.
            Assert.Equal(new[] { "a:x", "b:xTrue", "scored:y3True" }, seen);
        }

        [Fact]
        public void RaiseWithoutSubscribersDoesNothing()
        {
            // Named has no subscribers and so is null; Raise must return without throwing.
            Named.Raise(this, "x");
        }

        [Fact]
        public void ProtectedRaiseReportsAThrowingHandlerAndCallsTheRest()
        {
            var errors = new List<Exception>();
            int later = 0;
            Named += (s, e) => { throw new InvalidOperationException(e.Value); };
            Named += (s, e) => later++;

            // The first handler throws; its exception goes to the callback and the second handler
            // still runs, so later counts to 1.
            Named.ProtectedRaise(this, "boom", errors.Add);

            Assert.Equal(1, later);
            var error = Assert.IsType<InvalidOperationException>(Assert.Single(errors));
            Assert.Equal("boom", error.Message);
        }
    }
}
