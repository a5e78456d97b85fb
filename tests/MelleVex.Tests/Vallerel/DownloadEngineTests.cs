/*
 * Runs downloads end to end against the catalogue test service and against a one-shot loopback
 * HTTP server. The Download helper starts a single download and gathers its progress percentages
 * and completion callback into an Outcome. It blocks on an event until completion, and reads
 * BytesRemaining only after the engine is disposed. HeldFile serves one response that stays
 * blocked until a gate is set, so a test decides when the bytes arrive. A separate Downloader test
 * cancels right after starting and counts how many times the Cancelled state is reported.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MelleVex.Common.Content;
using Xunit;

namespace MelleVex.Tests.Vallerel
{
    public class DownloadEngineTests : CatalogueTestBase
    {
        /// <summary>
        /// Holds what one download's callbacks reported; Progress is locked on each add in Download
        /// because the status callback writes to it from inside the engine.
        /// </summary>
        private class Outcome
        {
            public bool Succeeded;
            public MemoryStream Stream;
            public List<double> Progress = new List<double>();
            public long BytesRemaining;
        }

        /// <summary>
        /// Starts one download on a fresh engine and returns what its callbacks reported; the test
        /// fails if completion is not signalled within 30 seconds.
        /// </summary>
        private Outcome Download(string uri)
        {
            Outcome outcome = new Outcome();
            DownloadEngine engine = new DownloadEngine(new WebProxy());
            using (engine)
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                engine.Download(uri,
                    delegate (string address, double percentage) { lock (outcome.Progress) outcome.Progress.Add(percentage); },
                    delegate (bool succeeded, string address, MemoryStream stream) { outcome.Succeeded = succeeded; outcome.Stream = stream; done.Set(); });
                // WaitOne returns false on timeout, so a download that never completes fails the
                // assertion instead of hanging the test run.
                Assert.True(done.WaitOne(30000));
            }
            // Dispose waits for the engine to finish its bookkeeping of the ended download.
            outcome.BytesRemaining = engine.BytesRemaining;
            return outcome;
        }

        // Answers one GET on 127.0.0.1 with the given body, but only once the gate is set.
        private static string HeldFile(ManualResetEvent gate, byte[] body)
        {
            // Port 0 lets the operating system pick a free port, which is read back from
            // LocalEndpoint to build the returned address.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The thread is a background thread, so it does not keep the test process alive if the
            // gate is never set.
            new Thread(delegate ()
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    // Discards request header lines up to the blank line that ends them; ReadLine
                    // returns null at end of stream, which also ends the loop.
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                        ;
                    gate.WaitOne();
                    // Content-Length and Connection: close tell the client where the body ends;
                    // for the three-byte body used below the header reads Content-Length: 3.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(body, 0, body.Length);
                }
                // Only one connection is ever accepted, so the listener is stopped once that
                // response has been written.
                listener.Stop();
            }) { IsBackground = true }.Start();
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/held.obj";
        }

        [Fact]
        public void DownloadsAFileIntoMemoryWithProgress()
        {
            Outcome outcome = Download(Service.FilesUri + "models/tree.obj");

            byte[] expected = File.ReadAllBytes(Path.Combine(VpwsServer.CatalogueService.DefaultDataFolder, "files", "models", "tree.obj"));
            Assert.True(outcome.Succeeded);
            Assert.Equal(expected, outcome.Stream.ToArray());
            // The last reported percentage must be exactly 100.
            Assert.Equal(100, outcome.Progress[outcome.Progress.Count - 1]);
            // Once a download has finished, the engine must report no bytes still outstanding.
            Assert.Equal(0, outcome.BytesRemaining);
        }

        [Fact]
        public void MissingFileIsReportedAsFailed()
        {
            Outcome outcome = Download(Service.FilesUri + "models/none.obj");

            Assert.False(outcome.Succeeded);
            Assert.Null(outcome.Stream);
        }

        [Fact]
        public void StatusHandlerThrowingOnATick_LeavesTheEngineFreeToEnd()
        {
            DownloadEngine engine = new DownloadEngine(new WebProxy());
            using (ManualResetEvent ticked = new ManualResetEvent(false))
            using (ManualResetEvent done = new ManualResetEvent(false))
            {
                // The file is held back until the first status call, which only a timer tick makes.
                int calls = 0;
                // The first status call sets the gate and then throws; the test still expects the
                // completion callback and a Dispose that returns.
                engine.Download(HeldFile(ticked, new byte[] { 1, 2, 3 }),
                    delegate (string address, double percentage) { if (Interlocked.Increment(ref calls) == 1) { ticked.Set(); throw new InvalidOperationException("handler"); } },
                    delegate (bool succeeded, string address, MemoryStream stream) { done.Set(); });
                Assert.True(done.WaitOne(30000));

                // Dispose runs on its own thread so that a hang shows up as a failed Join rather
                // than a blocked test.
                Thread dispose = new Thread(engine.Dispose) { IsBackground = true };
                dispose.Start();
                Assert.True(dispose.Join(30000));
            }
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
            // The pause gives any later state changes time to arrive; exactly one Cancelled
            // notification is required, not zero and not two.
            Thread.Sleep(500);

            Assert.Equal(1, cancelled);
        }
    }
}
