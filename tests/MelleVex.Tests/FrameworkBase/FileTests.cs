/*
 * Tests the framework's polling file watcher, its progress-reporting file reader and its
 * embedded-resource reader against real files in a private temporary folder. xUnit builds a new
 * instance of the class for each test. The constructor therefore creates a fresh folder and
 * Dispose removes it with its contents. The watcher reports changes from its own scans while the
 * test thread waits in WaitFor, so the shared list of seen entries is locked on every access, both
 * in the handlers and in WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MelleVex.FrameworkBase.IO;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class FileTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format (hex digits without hyphens) gives each test instance a folder no
        /// other instance uses.
        /// </summary>
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "fb-io-" + Guid.NewGuid().ToString("N"));

        public FileTests() { Directory.CreateDirectory(_Dir); }
        /// <summary>
        /// The true flag deletes the folder together with any files a test left in it.
        /// </summary>
        public void Dispose() { Directory.Delete(_Dir, true); }

        [Fact]
        public void WatcherReportsAddedChangedAndDeletedFiles()
        {
            string old = Path.Combine(_Dir, "old.txt");
            string added = Path.Combine(_Dir, "new.txt");
            // old.txt exists before AddDirectory, which is what the final DoesNotContain check
            // relies on.
            File.WriteAllText(old, "a");
            var seen = new List<string>();
            // A small UpdateInterval keeps the scans close together, so each change shows up well
            // within WaitFor's time budget.
            var watcher = new MelleVex.FrameworkBase.IO.FileSystemWatcher { UpdateInterval = 50 };
            // Each entry is the action and the bare file name, for example "Added new.txt", which
            // is the form WaitFor searches for.
            watcher.FileSystemChanged += (s, e) => { lock (seen) seen.Add(e.Action + " " + Path.GetFileName(e.Path)); };
            watcher.AddDirectory(_Dir);

            File.WriteAllText(added, "b");
            WaitFor(seen, "Added new.txt");
            File.WriteAllText(old, "changed");
            // Moving the write time a minute ahead makes the file's timestamp certainly differ
            // from its value before the rewrite.
            File.SetLastWriteTime(old, DateTime.Now.AddMinutes(1));
            WaitFor(seen, "Changed old.txt");
            File.Delete(added);
            WaitFor(seen, "Deleted new.txt");
            watcher.Clear();

            // A file already present when the folder was added is not reported as Added.
            lock (seen) Assert.DoesNotContain("Added old.txt", seen);
        }

        [Fact]
        public void WatcherKeepsScanningAfterAHandlerThrows()
        {
            string first = Path.Combine(_Dir, "first.txt");
            string second = Path.Combine(_Dir, "second.txt");
            File.WriteAllText(first, "a");
            File.WriteAllText(second, "b");
            var seen = new List<string>();
            // The flag makes only the first event throw, so the second deletion shows that the
            // watcher kept scanning after a handler failed.
            bool thrown = false;
            var watcher = new MelleVex.FrameworkBase.IO.FileSystemWatcher { UpdateInterval = 50 };
            watcher.FileSystemChanged += (s, e) =>
            {
                lock (seen) seen.Add(e.Action + " " + Path.GetFileName(e.Path));
                if (!thrown) { thrown = true; throw new IOException("handler failed"); }
            };
            watcher.AddDirectory(_Dir);

            File.Delete(first);
            WaitFor(seen, "Deleted first.txt");
            File.Delete(second);
            WaitFor(seen, "Deleted second.txt");
            watcher.Clear();
        }

        [Fact]
        public void WatcherTakesAFolderWithAFileMatchedByTwoTypes()
        {
            string both = Path.Combine(_Dir, "both.txt");
            File.WriteAllText(both, "a");
            var seen = new List<string>();
            var watcher = new MelleVex.FrameworkBase.IO.FileSystemWatcher { UpdateInterval = 50 };
            // Both patterns match both.txt, so the folder holds a file claimed by two types.
            watcher.FileTypes.AddRange(new[] { "*.txt", "both*" });
            watcher.FileSystemChanged += (s, e) => { lock (seen) seen.Add(e.Action + " " + Path.GetFileName(e.Path)); };

            watcher.AddDirectory(_Dir);
            File.Delete(both);
            WaitFor(seen, "Deleted both.txt");
            watcher.Clear();
        }

        static void WaitFor(List<string> seen, string entry)
        {
            // 200 tries of 50 ms each give about ten seconds before the test gives up.
            for (int i = 0; i < 200; i++)
            {
                lock (seen) if (seen.Contains(entry)) return;
                Thread.Sleep(50);
            }
            // Ending with Assert.Contains, rather than a bare failure, makes xUnit print the
            // entries that were actually seen.
            lock (seen) Assert.Contains(entry, seen);
        }

        [Fact]
        public void ProgressFileReportsPercentagesAndReturnsTheBytes()
        {
            string path = Path.Combine(_Dir, "data.bin");
            // (byte)i wraps every 256 values, so the content varies and a chunk copied to the
            // wrong place would fail the equality check.
            byte[] data = Enumerable.Range(0, 10000).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(path, data);
            var progress = new List<float>();

            byte[] read = ProgressFile.Read(path, p => progress.Add(p));

            Assert.Equal(data, read);
            // The expected values imply 4096-byte chunks: 4096/10000 is 40.96%, 8192/10000 is
            // 81.92%, then the last 1808 bytes reach 100. A closing call repeats 100.
            Assert.Equal(new[] { 40.96f, 81.92f, 100f, 100f }, progress);
        }

        [Fact]
        public void ProgressFileHandsTheBytesToTheLastCall()
        {
            string path = Path.Combine(_Dir, "data.bin");
            File.WriteAllBytes(path, new byte[5000]);
            var calls = new List<KeyValuePair<float, byte[]>>();

            ProgressFile.Read(path, (p, bytes) => calls.Add(new KeyValuePair<float, byte[]>(p, bytes)));

            // Every call except the last receives null bytes. Only the final call, at 100, carries
            // the whole array.
            Assert.All(calls.Take(calls.Count - 1), c => Assert.Null(c.Value));
            Assert.Equal(100f, calls.Last().Key);
            Assert.Equal(5000, calls.Last().Value.Length);
        }

        [Fact]
        public void EmbeddedResourceCopiesAResource()
        {
            // The Ionic.Zip assembly serves only as an assembly with at least one manifest
            // resource. First() throws if it has none.
            var assembly = typeof(Ionic.Zip.ZipFile).Assembly;
            string name = assembly.GetManifestResourceNames().First();
            long length;
            // The length read straight from the resource stream is the figure GetBytes must match.
            using (var stream = assembly.GetManifestResourceStream(name)) length = stream.Length;

            Assert.Equal(length, EmbeddedResource.GetBytes(name, assembly).Length);
            // An unknown resource name yields null, not an exception.
            Assert.Null(EmbeddedResource.GetBytes("no.such.resource", assembly));
        }
    }
}
