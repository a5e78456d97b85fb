using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ImmlPad.Renderer;
using ImmlPad.Renderer.DirectX;
using MelleVex.Imml.Container;
using MelleVex.Downloader;
using MelleVex.Imml.IO;
using SlimDX.Direct3D9;

namespace ImmlPad
{
    /// <summary>
    /// ImmlPad's start: reads an IMML file into a document, loads it into the DirectX renderer,
    /// renders one frame and closes once the models have downloaded.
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
                    _WaitForDownloads();
                }
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }

        /// <summary>
        /// Disposing the loader stops its downloads, so the viewer stays open until the model
        /// downloads that Load queued have ended: at least half a second, which lets the download
        /// engine's worker take them from its queue, and at most ten.
        /// </summary>
        private static void _WaitForDownloads()
        {
            Stopwatch open = Stopwatch.StartNew();
            while (open.ElapsedMilliseconds < 10000)
            {
                lock (DownloadManager.Downloads)
                {
                    if (open.ElapsedMilliseconds >= 500 && !DownloadManager.Downloads.Exists(d => !d.IsEnded))
                        return;
                }
                Thread.Sleep(50);
            }
        }
    }
}
