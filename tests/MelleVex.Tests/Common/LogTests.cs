using System;
using System.IO;
using MelleVex.Common.Logging;
using Xunit;

namespace MelleVex.Tests.Common
{
    public class LogTests
    {
        [Fact]
        public void WritesOnlyLevelsAtOrAboveTheMinimum()
        {
            // GetTempFileName already creates the file, so each test deletes it in finally even if
            // an assertion fails.
            string path = Path.GetTempFileName();
            try
            {
                // The second argument is true to overwrite the temp file. Only Warning and above
                // is kept, so the Notice line is expected to be dropped.
                using (Log log = new Log(path, true, LogLevel.Warning))
                {
                    log.Write("quiet", LogLevel.Notice);
                    log.Write("careful", LogLevel.Warning);
                    log.Write("broken", LogLevel.Error);
                    // A message without a level is expected to be written even with a Warning
                    // minimum, and with no level tag.
                    log.Write("always");
                }

                string[] lines = System.IO.File.ReadAllLines(path);
                Assert.Equal(3, lines.Length);
                Assert.EndsWith(": WARNING:careful", lines[0]);
                Assert.EndsWith(": ERROR:broken", lines[1]);
                Assert.EndsWith(": always", lines[2]);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void AppendsWhenNotOverwriting()
        {
            string path = Path.GetTempFileName();
            try
            {
                using (Log log = new Log(path))
                    log.Write("first", LogLevel.Notice);
                using (Log log = new Log(path, false))
                    log.Write("second", LogLevel.Notice);
                // DoNotWrite as the minimum drops even an Error, which leaves exactly two lines.
                using (Log log = new Log(path, false, LogLevel.DoNotWrite))
                    log.Write("dropped", LogLevel.Error);

                string[] lines = System.IO.File.ReadAllLines(path);
                Assert.Equal(2, lines.Length);
                Assert.EndsWith("NOTICE:first", lines[0]);
                Assert.EndsWith("NOTICE:second", lines[1]);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
