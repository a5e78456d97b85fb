/*
 * Uses .NET remoting's RealProxy to build a transparent proxy that implements interface T, so
 * every member call on Object arrives in Invoke as a message. Invoke appends the method name and
 * arguments to Calls under a lock. It then answers with the Returns entry of that name, else a new
 * default for a value return type, else null. Tests read the record back through CallsTo, which
 * takes the same lock.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;

namespace MelleVex.Tests.Imml
{
    /// <summary>
    /// Test stand-in for an engine interface that the caller hands in: records every call by member
    /// name and answers from Returns, else with the return type's default.
    /// </summary>
    public class Fake<T> : RealProxy where T : class
    {
        /// <summary>
        /// Calls is locked on every add and read, so calls made from other threads are recorded
        /// safely.
        /// </summary>
        public readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        /// <summary>
        /// Keys are method names as the runtime sees them, such as get_RenderEngine. Overloads
        /// share one entry because only the name is matched.
        /// </summary>
        public readonly Dictionary<string, Func<object[], object>> Returns = new Dictionary<string, Func<object[], object>>();
        public readonly T Object;

        public Fake() : base(typeof(T))
        {
            // The transparent proxy is created and cast to T once, and every test uses this one
            // object.
            Object = (T)GetTransparentProxy();
        }

        public List<object[]> CallsTo(string name)
        {
            // The argument arrays come back in call order, so index 0 is the first call.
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
            // A Returns entry wins whenever one exists, even for a method returning void.
            if (Returns.ContainsKey(call.MethodName))
                result = Returns[call.MethodName](call.Args);
            else if (returnType.IsValueType && returnType != typeof(void))
                result = Activator.CreateInstance(returnType);
            // The null out-argument array with count 0 means no ref or out values are passed back.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }
}
