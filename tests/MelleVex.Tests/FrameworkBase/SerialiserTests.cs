/*
 * Round-trips a small public class through Serialiser, both to a file and to a byte array, with
 * and without compression. It also checks the file that Protect writes and Unprotect reads back
 * under the current user's data-protection scope. Each test instance works in its own temporary
 * folder, which Dispose deletes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using MelleVex.FrameworkBase.IO;
using Xunit;

namespace MelleVex.Tests.FrameworkBase
{
    public class SerialisedSample
    {
        public string Name;
        public int Count;
    }

    public class SerialiserTests : IDisposable
    {
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "fb-ser-" + Guid.NewGuid().ToString("N"));

        public SerialiserTests() { Directory.CreateDirectory(_Dir); }
        public void Dispose() { Directory.Delete(_Dir, true); }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WritesAndReadsAFile(bool compressed)
        {
            string path = Path.Combine(_Dir, "sample.xml");
            // The compressed flag passed to Write must be passed again to Read.
            Serialiser.Write(new SerialisedSample { Name = "box", Count = 3 }, path, compressed);

            var read = Serialiser.Read<SerialisedSample>(path, compressed);

            Assert.Equal("box", read.Name);
            Assert.Equal(3, read.Count);
            byte[] start = new byte[2];
            Array.Copy(File.ReadAllBytes(path), start, 2);
            // Compressed output starts with "PK", the zip signature, and uncompressed output does
            // not.
            Assert.Equal(compressed, Encoding.ASCII.GetString(start) == "PK");
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WritesAndReadsBytes(bool compressed)
        {
            byte[] bytes = Serialiser.Write(new SerialisedSample { Name = "sphere", Count = 9 }, compressed);

            var read = Serialiser.Read<SerialisedSample>(bytes, compressed);

            Assert.Equal("sphere", read.Name);
            Assert.Equal(9, read.Count);
        }

        [Fact]
        public void ReadingAMissingFileThrows()
        {
            Assert.Throws<FileNotFoundException>(() => Serialiser.Read<SerialisedSample>(Path.Combine(_Dir, "none.xml"), false));
        }

        [Fact]
        public void ProtectedPairsComeBackUnprotected()
        {
            string path = Path.Combine(_Dir, "licence.bin");
            byte[] entropy = { 1, 2, 3, 4 };
            var pairs = new Dictionary<string, string> { { "user", "ann" }, { "key", "A1-B2" } };

            // Unprotect must be given the same entropy bytes to recover the pairs.
            Serialiser.Protect(path, pairs, entropy, ProtectionScope.CurrentUser);

            // The secret value must not appear as plain ASCII anywhere in the file.
            Assert.DoesNotContain("A1-B2", Encoding.ASCII.GetString(File.ReadAllBytes(path)));
            // Assert.Equal on dictionaries compares the key-value pairs.
            Assert.Equal(pairs, Serialiser.Unprotect(path, entropy, ProtectionScope.CurrentUser));
        }

        [Fact]
        public void ProtectingNothingThrows()
        {
            // An empty dictionary is rejected with exactly ArgumentException. The entropy here is
            // null.
            Assert.Throws<ArgumentException>(() => Serialiser.Protect(Path.Combine(_Dir, "x"), new Dictionary<string, string>(), null, ProtectionScope.CurrentUser));
        }
    }
}
