using System;
using System.IO;
using ImmlPad.Renderer;
using ImmlPad.Renderer.DirectX;
using MelleVex.Imml.Container;
using MelleVex.Imml.IO;
using SlimDX.Direct3D9;

namespace ImmlPad
{
    /// <summary>
    /// ImmlPad's start: reads an IMML file into a document, loads it into the DirectX renderer and
    /// renders one frame.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: ImmlPad <file.imml>");
                return 2;
            }

            try
            {
                ImmlDocument document = new ImmlDocument();
                new ImmlReader().Read(File.ReadAllText(args[0]), document);

                // The renderer is not disposed: its Dispose is not implemented.
                Renderer.DirectX.Renderer renderer = new Renderer.DirectX.Renderer();
                renderer.Device = new Device();
                using (ImmlLoader loader = new ImmlLoader(renderer))
                {
                    loader.Load(document);
                    renderer.Render();
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
