/*
 * Drives Timeline through a Park document that holds a Box primitive and a Target timeline. Tests
 * add property, execute and keyframe events at set milliseconds, then update the timeline in a
 * loop until it turns itself off or a condition holds. Timings are checked against a Stopwatch
 * with a few milliseconds of slack, since updates run about once per millisecond. Other tests
 * cover Stop, Restart, Pause, Loop, auto-tweening, cloning through ImmlElementFactory and the
 * timeline's logged messages. A separate class checks what ElementKeyFramer does at the end of its
 * keyframes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using SlimDX;
using MelleVex.Data;
using MelleVex.Common.Transitions;
using MelleVex.Imml.Logging;
using MelleVex.Imml.Scene.Controls;
using MelleVex.Imml.Scene.Timers;
using Xunit;

namespace MelleVex.Tests.Timers
{
    public class TimelineTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with its own park, box
        /// and timelines.
        /// </summary>
        Park _Park = new Park();
        Primitive _Box;
        Timeline _Target;
        Timeline _Timeline;

        public TimelineTests()
        {
            // Events find their element by these names: "Box" for property and keyframe events,
            // "Target" for execute events.
            _Box = _Park.Add(new Primitive() { Name = "Box" });
            _Target = _Park.Add(new Timeline() { Name = "Target" });
            _Timeline = _Park.Add(new Timeline() { Name = "T" });
        }

        PropertyEvent _Property(int ms, string target, string value)
        {
            return _Park.Add(_Timeline, new PropertyEvent() { Element = "Box", Target = target, Value = value }, ms);
        }

        ExecuteEvent _Execute(int ms)
        {
            return _Park.Add(_Timeline, new ExecuteEvent() { Element = "Target" }, ms);
        }

        KeyframeEvent _Keyframe(int ms, bool relative, Vector3 value)
        {
            return _Park.Add(_Timeline, new KeyframeEvent() { Element = "Box", Target = KeyFrameType.Position, Relative = relative, Value = value }, ms);
        }

        /// <summary>
        /// The stopwatch starts just before Enabled, so times measured from it are never shorter
        /// than the time the timeline has run.
        /// </summary>
        Stopwatch _Start()
        {
            _Timeline.Load();
            Stopwatch sw = Stopwatch.StartNew();
            _Timeline.Enabled = true;
            return sw;
        }

        [Fact]
        public void FiresExecuteAndPropertyEventsAtTheirTimes_ThenStops()
        {
            PropertyEvent hide = _Property(0, "Visible", "false");
            ExecuteEvent execute = _Execute(30);
            long hidden = -1, executed = -1, targetExecuted = -1;
            Stopwatch sw = null;
            // sw is assigned only after the handlers are attached; they read it when an event
            // fires, which happens after _Start.
            hide.Executed += (s, e) => hidden = sw.ElapsedMilliseconds;
            execute.Executed += (s, e) => executed = sw.ElapsedMilliseconds;
            _Target.Executed += (s, e) => targetExecuted = sw.ElapsedMilliseconds;

            sw = _Start();
            Assert.True(Park.Run(_Timeline, () => !_Timeline.Enabled));

            Assert.False(_Box.Visible);
            // The event at 0 ms should fire on one of the first updates; 25 ms leaves room for
            // scheduling delays.
            Assert.InRange(hidden, 0, 25);
            // 29 rather than 30 allows for a millisecond of rounding between the stopwatch and the
            // timeline's own clock.
            Assert.True(executed >= 29, "execute event fired at " + executed + " ms");
            Assert.True(targetExecuted >= 29, "target executed at " + targetExecuted + " ms");
            // The execute event targets the "Target" timeline, and running it is expected to leave
            // that timeline enabled.
            Assert.True(_Target.Enabled);
            // Without Loop the timeline turns itself off at the end.
            Assert.False(_Timeline.IsStarted);
        }

        [Fact]
        public void EventsFireInTimeOrder_ThoseOfOneTimeInTheOrderAdded()
        {
            List<string> order = new List<string>();
            // The events are added out of time order, and b1 and b2 share the same 10 ms slot, so
            // the expected order a, b1, b2, c tests both sorting and the tie rule.
            foreach (var e in new[] { Tuple.Create(20, "c"), Tuple.Create(0, "a"), Tuple.Create(10, "b1"), Tuple.Create(10, "b2") })
            {
                // Copying Item2 into a local gives each handler its own name to record.
                string name = e.Item2;
                _Property(e.Item1, "Visible", "true").Executed += (s, a) => order.Add(name);
            }

            _Start();
            Assert.True(Park.Run(_Timeline, () => !_Timeline.Enabled));

            Assert.Equal(new[] { "a", "b1", "b2", "c" }, order);
        }

        [Fact]
        public void AutoTween_EasesAPropertyToItsValue()
        {
            _Timeline.AutoTween = true;
            _Property(150, "Position", "10,0,0");
            List<float> seen = new List<float>();

            _Start();
            // The X position is sampled on every update. A value strictly between 0 and 10 shows
            // the position moved gradually rather than jumping at 150 ms.
            Assert.True(Park.Run(_Timeline, () => { seen.Add(_Box.Position.X); return !_Timeline.Enabled; }));

            Assert.Equal(new Vector3(10, 0, 0), _Box.Position);
            Assert.Contains(seen, x => x > 0 && x < 10);
        }

        [Fact]
        public void AfterLoad_AnAddedPropertyEventIsTweened_AndAnExecuteEventFired()
        {
            _Timeline.AutoTween = true;
            // Load runs before the events are added, so this checks that events added afterwards
            // are still tweened and fired.
            _Timeline.Load();
            _Property(150, "Position", "10,0,0");
            _Execute(0);
            List<float> seen = new List<float>();

            _Timeline.Enabled = true;
            Assert.True(Park.Run(_Timeline, () => { seen.Add(_Box.Position.X); return !_Timeline.Enabled; }));

            Assert.Contains(seen, x => x > 0 && x < 10);
            Assert.True(_Target.Enabled);
        }

        [Fact]
        public void AutoTween_ADoubleProperty_IsSetAtItsTime_AndTheTimelineEnds()
        {
            // DownloadProgress is a double, so auto-tweening it goes through a different value
            // type than Position.
            Model car = _Park.Add(new Model() { Name = "Car" });
            _Timeline.AutoTween = true;
            _Park.Add(_Timeline, new PropertyEvent() { Element = "Car", Target = "DownloadProgress", Value = "1" }, 20);

            _Start();
            Assert.True(Park.Run(_Timeline, () => !_Timeline.Enabled));

            Assert.Equal(1d, car.DownloadProgress);
        }

        [Fact]
        public void KeyframeEvents_MoveTheElementThroughElementKeyFramer()
        {
            _Keyframe(150, false, new Vector3(10, 0, 0));
            List<float> seen = new List<float>();

            _Start();
            Assert.True(Park.Run(_Timeline, () => { seen.Add(_Box.Position.X); return !_Timeline.Enabled; }));

            Assert.Equal(new Vector3(10, 0, 0), _Box.Position);
            Assert.Contains(seen, x => x > 0 && x < 10);
        }

        [Fact]
        public void RelativeKeyframe_IsAnOffsetFromWhereTheElementStarted()
        {
            _Box.Position = new Vector3(5, 1, 0);
            // With Relative set, the keyframe value is added to the starting position: (5,1,0) +
            // (10,0,0) gives (15,1,0).
            _Keyframe(20, true, new Vector3(10, 0, 0));

            _Start();
            Assert.True(Park.Run(_Timeline, () => !_Timeline.Enabled));

            Assert.Equal(new Vector3(15, 1, 0), _Box.Position);
        }

        [Fact]
        public void Loop_RestartsAtTheEnd_WithItsKeyframesOnEveryPass()
        {
            _Timeline.Loop = true;
            _Execute(10);
            _Keyframe(20, false, new Vector3(10, 0, 0));
            int count = 0;
            _Target.Executed += (s, e) => count++;

            _Start();
            // Execute at 10 ms fires once per pass, so four calls mean at least four passes. The
            // timeline must still be enabled and started afterwards.
            Assert.True(Park.Run(_Timeline, () => count >= 4));

            Assert.True(_Timeline.Enabled);
            Assert.True(_Timeline.IsStarted);
        }

        [Fact]
        public void Stop_HoldsEvents_StartAndRestart_BeginFromZero()
        {
            _Execute(30);
            int count = 0;
            _Target.Executed += (s, e) => count++;

            _Start();
            Park.RunFor(_Timeline, 10);
            // The timeline is disabled at about 10 ms. The next 40 ms would pass the 30 ms event
            // time if the clock kept running.
            _Timeline.Enabled = false;
            Park.RunFor(_Timeline, 40);
            Assert.Equal(0, count);
            Assert.False(_Timeline.IsStarted);

            Stopwatch sw = Stopwatch.StartNew();
            _Timeline.Enabled = true;
            Park.RunFor(_Timeline, 15);
            // Without a restart from zero, the event would fire about 15 ms later; requiring at
            // least 25 ms shows the clock went back to 0.
            _Timeline.Restart();
            sw.Restart();
            Assert.True(Park.Run(_Timeline, () => count == 1));
            Assert.True(sw.ElapsedMilliseconds >= 25, "fired " + sw.ElapsedMilliseconds + " ms after restart");
        }

        [Fact]
        public void Pause_HoldsTheClock_UntilPausedAgain()
        {
            _Execute(30);
            int count = 0;
            _Target.Executed += (s, e) => count++;

            _Start();
            _Timeline.Update();
            _Timeline.Pause();
            Park.RunFor(_Timeline, 50);
            Assert.Equal(0, count);
            Assert.True(_Timeline.IsPaused);

            Stopwatch sw = Stopwatch.StartNew();
            // The second Pause resumes. The 50 ms spent paused already exceed 30, so firing only
            // after 20 ms or more shows the paused time did not count.
            _Timeline.Pause();
            Assert.True(Park.Run(_Timeline, () => count == 1));
            Assert.True(sw.ElapsedMilliseconds >= 20, "fired " + sw.ElapsedMilliseconds + " ms after resume");
        }

        [Fact]
        public void Factory_CloneOfATimeline_KeepsItsValues()
        {
            Timeline timeline = new Timeline() { Name = "Source", Loop = true, Speed = 2, AutoTween = true };

            Timeline clone = (Timeline)MelleVex.Imml.ImmlElementFactory.Clone(timeline);

            Assert.Equal(ElementType.Timeline, MelleVex.Imml.ImmlElementFactory.GetType(timeline));
            Assert.True(clone.Loop);
            Assert.Equal(2f, clone.Speed);
            Assert.True(clone.AutoTween);
        }

        [Fact]
        public void ImmlLogger_PassesTheTimelinesMessagesOn()
        {
            // Collects the messages logged under "T", the timeline's own name, while the action
            // adds a keyframe for an element that is not in the document and starts the timeline.
            List<ImmlMessage> messages = MelleVex.Tests.Imml.Engines.MessagesOf("T", () =>
            {
                _Park.Add(_Timeline, new KeyframeEvent() { Element = "Nowhere", Value = new Vector3(1, 0, 0) }, 10);
                _Start();
            });

            Assert.Contains(messages, m => m.Category == ImmlMessageCategory.Message && m.Description == "Timeline started");
            Assert.Contains(messages, m => m.Category == ImmlMessageCategory.Error
                && m.Description == "Element 'Nowhere' doesn't exist in the current document");
        }
    }

    /// <summary>
    /// What ElementKeyFramer does at the end of its keyframes: loop back or stay at the last one.
    /// </summary>
    public class ElementKeyFramerTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AtTheEnd_LoopStartsOver_ElseStaysAtTheLastKeyframe(bool loop)
        {
            Primitive box = new Primitive() { Name = "Box" };
            // Uses a framer on its own, with no timeline, and one absolute keyframe at 20 ms.
            ElementKeyFramer framer = new ElementKeyFramer() { Loop = loop, Element = box };
            framer.AddTranslationKeyFrame(20, false, new Vector3(10, 0, 0));
            int completed = 0;
            framer.KeyFramesCompleted += (s, e) => completed++;

            framer.Start();
            bool backBelowTheEnd = false;
            Stopwatch sw = Stopwatch.StartNew();
            // A looping framer gets 2000 ms to complete twice. A non-looping one gets 100 ms, in
            // which it is expected to complete once and stop.
            while (completed < 2 && sw.ElapsedMilliseconds < (loop ? 2000 : 100))
            {
                framer.Update();
                // Once the framer has completed, an X below 10 can only mean it went back to the
                // start.
                if (completed == 1 && box.Position.X < 10)
                    backBelowTheEnd = true;
                System.Threading.Thread.Sleep(1);
            }

            Assert.Equal(loop, backBelowTheEnd);
            if (loop)
                Assert.Equal(2, completed);
            else
            {
                Assert.Equal(1, completed);
                Assert.Equal(new Vector3(10, 0, 0), box.Position);
            }
        }
    }
}
