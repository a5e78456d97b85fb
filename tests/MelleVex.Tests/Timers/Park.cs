using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.IO;
using MelleVex.Imml.Scene.Timers;
using MelleVex.Tests.Imml;

namespace MelleVex.Tests.Timers
{
    /// <summary>
    /// A park engine of the test's own around one document, with the real IMML reader and writer and
    /// a recording render engine. Elements added through it get the engine.
    /// </summary>
    public class Park
    {
        public readonly Fake<IParkEngine> Engine = new Fake<IParkEngine>();
        public readonly Fake<IRenderEngine> Render = new Fake<IRenderEngine>();
        public readonly ImmlDocument Document = new ImmlDocument() { Name = "Doc" };

        public Park()
        {
            Engine.Returns["get_Context"] = (a) => Document;
            Engine.Returns["get_RenderEngine"] = (a) => Render.Object;
            Engine.Returns["get_ImmlWriter"] = (a) => new ImmlWriter();
            Engine.Returns["get_ImmlReader"] = (a) => new ImmlReader();
        }

        public T Add<T>(T element) where T : ImmlElement
        {
            if (element is MelleVex.Imml.IParkObject)
                (element as MelleVex.Imml.IParkObject).SetParkEngine(Engine.Object);
            Document.Add(element);
            return element;
        }

        public T Add<T>(Timeline timeline, T timelineEvent, int ms) where T : global::Imml.Scene.Timers.TimelineEvent
        {
            timelineEvent.Time = TimeSpan.FromMilliseconds(ms);
            if (timelineEvent is MelleVex.Imml.IParkObject)
                (timelineEvent as MelleVex.Imml.IParkObject).SetParkEngine(Engine.Object);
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
