using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.Scene.Timers;
using MelleVex.Tests.Imml;

namespace MelleVex.Tests.Timers
{
    /// <summary>
    /// The test's park engine around one document: its context. Elements added through it get the
    /// engine.
    /// </summary>
    public class Park : Engines
    {
        public readonly ImmlDocument Document = new ImmlDocument() { Name = "Doc" };

        public Park()
        {
            this.Park.Returns["get_Context"] = (a) => Document;
        }

        public T Add<T>(T element) where T : ImmlElement
        {
            if (element is MelleVex.Imml.IParkObject)
                (element as MelleVex.Imml.IParkObject).SetParkEngine(Engine);
            Document.Add(element);
            return element;
        }

        public T Add<T>(Timeline timeline, T timelineEvent, int ms) where T : global::Imml.Scene.Timers.TimelineEvent
        {
            timelineEvent.Time = TimeSpan.FromMilliseconds(ms);
            if (timelineEvent is MelleVex.Imml.IParkObject)
                (timelineEvent as MelleVex.Imml.IParkObject).SetParkEngine(Engine);
            timeline.Add(timelineEvent);
            return timelineEvent;
        }

        /// <summary>
        /// Updates the timeline about every millisecond until the condition holds or the time runs out.
        /// </summary>
        public static bool Run(Timeline timeline, Func<bool> until, int timeoutMs = 2000)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < timeoutMs)
            {
                timeline.Update();
                if (until())
                    return true;
                Thread.Sleep(1);
            }
            return false;
        }

        /// <summary>
        /// Updates the timeline for the given time.
        /// </summary>
        public static void RunFor(Timeline timeline, int ms)
        {
            Run(timeline, () => false, ms);
        }
    }
}
