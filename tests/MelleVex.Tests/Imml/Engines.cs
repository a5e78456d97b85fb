using System;
using System.Collections.Generic;
using MelleVex.Common;
using MelleVex.FrameworkBase.ComponentModel;
using MelleVex.Imml.Logging;
using MelleVex.Imml.IO;

namespace MelleVex.Tests.Imml
{
    /// <summary>
    /// A park engine of the test's own: fake render, script and video engines, the real IMML
    /// reader and writer.
    /// </summary>
    public class Engines
    {
        public readonly Fake<IParkEngine> Park = new Fake<IParkEngine>();
        public readonly Fake<IRenderEngine> Render = new Fake<IRenderEngine>();
        public readonly Fake<IScriptEngine> Script = new Fake<IScriptEngine>();
        public readonly Fake<IVideoEngine> Video = new Fake<IVideoEngine>();

        public IParkEngine Engine { get { return Park.Object; } }

        /// <summary>
        /// The messages ImmlLogger passes on for the named element while the action runs.
        /// </summary>
        public static List<ImmlMessage> MessagesOf(string elementName, Action during)
        {
            List<ImmlMessage> messages = new List<ImmlMessage>();
            EventHandler<TypedEventArgs<ImmlMessage>> handler = (s, e) =>
            {
                if (e.Value.ElementName == elementName)
                    lock (messages) messages.Add(e.Value);
            };
            ImmlLogger.MessageLogged += handler;
            try
            {
                during();
            }
            finally
            {
                ImmlLogger.MessageLogged -= handler;
            }
            return messages;
        }

        public Engines()
        {
            Park.Returns["get_RenderEngine"] = (a) => Render.Object;
            Park.Returns["get_ScriptEngine"] = (a) => Script.Object;
            Park.Returns["get_VideoEngine"] = (a) => Video.Object;
            Park.Returns["get_ImmlWriter"] = (a) => new ImmlWriter();
            Park.Returns["get_ImmlReader"] = (a) => new ImmlReader();
        }
    }
}
