/*
 * Writes a plugin Blueprint with PluginWriter, reads it back with PluginReader and compares the
 * fields. It then validates the written file against the plugin schema embedded in the reader's
 * assembly, using the validation helper from VallerelTests. The dependency with an empty Source is
 * expected to be gone after the round trip.
 */
using System.IO;
using MelleVex.Data.Plugin;
using MelleVex.Plugin.Common;
using Xunit;

namespace MelleVex.Tests.Formats
{
    public class PluginTests
    {
        [Fact]
        public void WrittenBlueprintReadsBack()
        {
            var blueprint = new Blueprint { Name = "Clock", Source = "clock.dll", ScriptVisible = true };
            blueprint.Dependencies.Add(new Dependency { Source = "time.dll" });
            // Only the dependency with a real Source comes back, so Assert.Single below requires
            // an empty Source to be dropped in writing or reading.
            blueprint.Dependencies.Add(new Dependency { Source = "" });
            string path = Path.GetTempFileName();
            try
            {
                new PluginWriter().Write(path, blueprint);
                Blueprint read = new PluginReader().Read(path);

                Assert.Equal("Clock", read.Name);
                Assert.Equal("clock.dll", read.Source);
                Assert.True(read.ScriptVisible);
                Assert.Equal("time.dll", Assert.Single(read.Dependencies).Source);

                // The resource name must match the embedded schema exactly;
                // GetManifestResourceStream gives null for a name it does not find.
                Stream xsd = typeof(PluginReader).Assembly.GetManifestResourceStream("MelleVex.Plugin.Common.MelleVexPlugin.xsd");
                Assert.Empty(VallerelTests.Validate(File.ReadAllText(path), xsd));
            }
            finally { File.Delete(path); }
        }
    }
}
