using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using MelleVex.Common.Content;
using Xunit;

namespace MelleVex.Tests.Vallerel
{
    public class DownloadEngineTests : CatalogueTestBase
    {
        private class Outcome
        {
            public bool Succeeded;
            public MemoryStream Stream;
            public List<double> Progress = new List<double>();
        }

        private Outcome Download(string uri)
        {
            Outcome outcome = new Outcome();
            using (DownloadEngine engine = new DownloadEngine(new WebProxy()))
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                engine.Download(uri,
                    delegate (string address, double percentage) { lock (outcome.Progress) outcome.Progress.Add(percentage); },
                    delegate (bool succeeded, string address, MemoryStream stream) { outcome.Succeeded = succeeded; outcome.Stream = stream; done.Set(); });
                Assert.True(done.WaitOne(30000));
            }
            return outcome;
        }

        [Fact]
        public void DownloadsAFileIntoMemoryWithProgress()
        {
            Outcome outcome = Download(Service.FilesUri + "models/tree.obj");

            byte[] expected = File.ReadAllBytes(Path.Combine(VpwsServer.CatalogueService.DefaultDataFolder, "files", "models", "tree.obj"));
            Assert.True(outcome.Succeeded);
            Assert.Equal(expected, outcome.Stream.ToArray());
            Assert.Equal(100, outcome.Progress[outcome.Progress.Count - 1]);
        }

        [Fact]
        public void MissingFileIsReportedAsFailed()
        {
            Outcome outcome = Download(Service.FilesUri + "models/none.obj");

            Assert.False(outcome.Succeeded);
            Assert.Null(outcome.Stream);
        }
    }

    public class DownloaderTests
    {
        [Fact]
        public void CancelBeforeItConnects_EndsTheDownloadCancelledOnce()
        {
            var downloader = new MelleVex.Downloader.Downloader(new MelleVex.Downloader.ResourceLocation() { URL = "http://127.0.0.1:1/none.obj", ProtocolProviderType = "http" }, null, 1);
            int cancelled = 0;
            downloader.StateChanged += (s, e) => { if (downloader.State == MelleVex.Downloader.DownloaderState.Cancelled) Interlocked.Increment(ref cancelled); };

            downloader.Start();
            downloader.Cancel();
            Thread.Sleep(500);

            Assert.Equal(1, cancelled);
        }
    }
}
