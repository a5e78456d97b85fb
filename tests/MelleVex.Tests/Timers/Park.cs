using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Threading;
using MelleVex.Common;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.IO;
using MelleVex.Imml.Scene.Timers;

namespace MelleVex.Tests.Timers
{
    /// <summary>
    /// Test stand-in for an interface the caller hands in: records calls by member name and answers
    /// from Returns, else with the return type's default.
    /// </summary>
    public class Recorder<T> : RealProxy where T : class
    {
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        public readonly Dictionary<string, Func<object[], object>> Returns = new Dictionary<string, Func<object[], object>>();
        public readonly T Object;

        public Recorder() : base(typeof(T))
        {
            Object = (T)GetTransparentProxy();
        }

        public List<object[]> CallsTo(string name)
        {
            lock (Calls)
                return Calls.FindAll((c) => c.Key == name).ConvertAll((c) => c.Value);
        }

        public override IMessage Invoke(IMessage msg)
        {
            IMethodCallMessage call = (IMethodCallMessage)msg;
            lock (Calls)
                Calls.Add(new KeyValuePair<string, object[]>(call.MethodName, call.Args));
            Type returnType = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
            object result = null;
            if (Returns.ContainsKey(call.MethodName))
                result = Returns[call.MethodName](call.Args);
            else if (returnType.IsValueType && returnType != typeof(void))
                result = Activator.CreateInstance(returnType);
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// A park engine of the test's own around one document, with the real IMML reader and writer and
    /// a recording render engine. Elements added through it get the engine.
    /// </summary>
    public class Park
    {
        public readonly Recorder<IParkEngine> Engine = new Recorder<IParkEngine>();
        public readonly Recorder<IRenderEngine> Render = new Recorder<IRenderEngine>();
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
