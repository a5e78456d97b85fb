/*
 * Tests Activity, a completion object: a result is set, IsDone is raised once, and both callbacks
 * and blocked threads are released by that. Worker threads sleep first so that WaitForCompletion
 * really blocks before it is released. Result must be set before IsDone, because callbacks
 * registered with WhenDone are handed the result when IsDone is set.
 */
using System;
using System.Threading;
using MelleVex.FrameworkBase;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class ActivityTests
    {
        [Fact]
        public void WhenDoneRunsWithTheResultOnceDone()
        {
            IActivity<int> activity = new Activity<int>();
            int before = 0, after = 0;
            // Registered before completion, so it runs when IsDone is set.
            activity.WhenDone(r => before = r);

            activity.Result = 7;
            activity.IsDone = true;
            // Registered after completion, so it runs straight away with the stored result.
            activity.WhenDone(r => after = r);

            Assert.Equal(7, before);
            Assert.Equal(7, after);
        }

        [Fact]
        public void WaitForCompletionReturnsWhenAnotherThreadFinishes()
        {
            var activity = new Activity<string>();
            var worker = new Thread(() => { Thread.Sleep(200); activity.Result = "ok"; activity.IsDone = true; });
            worker.Start();

            activity.WaitForCompletion();

            Assert.True(activity.IsDone);
            Assert.Equal("ok", activity.Result);
            worker.Join();
        }

        [Fact]
        public void CancelReleasesAWaiter()
        {
            var activity = new Activity<string>();
            var worker = new Thread(() => { Thread.Sleep(200); activity.Cancel(); });
            worker.Start();

            // Returns once Cancel runs on the worker thread, and the activity then counts as done.
            activity.WaitForCompletion();
            Assert.True(activity.IsDone);

            // Cancel sets the message after it releases the waiters.
            worker.Join();
            Assert.True(activity.IsCancelled);
            Assert.Equal("Activity cancelled", activity.Message);
        }

        [Fact]
        public void MarkingDoneTwiceThrows()
        {
            var activity = new Activity<int>();
            activity.IsDone = true;

            // Needs the exact type System.Exception; a derived exception type would fail
            // Assert.Throws.
            Assert.Throws<Exception>(() => activity.IsDone = true);
        }
    }
}
