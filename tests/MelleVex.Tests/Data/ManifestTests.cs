using System.IO;
using System.Xml.Serialization;
using MelleVex.Data;
using MelleVex.Data.Manifest;
using SlimDX;
using Xunit;

namespace MelleVex.Tests.Data
{
    public class ManifestTests
    {
        [Fact]
        public void MeshManifestRoundTripsThroughXml()
        {
            var manifest = new MeshManifest { NormalMap = "n.png", Scale = new Vector3(2f), IsAnimated = true };
            manifest.Mappings.Add(new TextureMapping(1, 2, "wood.png"));
            manifest.Animations.Add(new Animation { Name = "walk", StartFrame = 10, EndFrame = 40 });
            var serializer = new XmlSerializer(typeof(MeshManifest));
            var writer = new StringWriter();

            serializer.Serialize(writer, manifest);
            var back = (MeshManifest)serializer.Deserialize(new StringReader(writer.ToString()));

            Assert.Equal("n.png", back.NormalMap);
            Assert.Equal(new Vector3(2f), back.Scale);
            Assert.True(back.IsAnimated);
            Assert.Equal("wood.png", back.Mappings[0].Name);
            Assert.Equal(2, back.Mappings[0].Layer);
            Assert.Equal(30f, back.Animations[0].Length);
            Assert.False(back.IsRegularTexture("n.png"));
        }
    }
}
