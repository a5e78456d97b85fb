using MelleVex.Common;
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
