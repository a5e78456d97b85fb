/*
 * Round-trips IMML text through ImmlReader and ImmlWriter, and single elements through ToImml and
 * FromImml. It checks that values, nesting and children survive and that the writer omits
 * attributes left at their defaults. The shared Imml string holds document attributes, a primitive
 * with a nested text element, a light and a script.
 */
using SlimDX;
using MelleVex.Data;
using MelleVex.Imml.Container;
using MelleVex.Imml.IO;
using MelleVex.Imml.Scene.Controls;
using Xunit;

namespace MelleVex.Tests.Imml
{
    public class ImmlReadWriteTests
    {
        const string Imml =
            "<IMML Author=\"Ann\" PhysicsSpeed=\"2\">" +
            "  <Primitive Name=\"Box\" Type=\"Cylinder\" Position=\"1,2,3\">" +
            "    <Text Name=\"Label\" Value=\"hi\" />" +
            "  </Primitive>" +
            "  <Light Name=\"Sun\" Type=\"Point\" />" +
            "  <Script Name=\"Go\" Payload=\"run()\" />" +
            "</IMML>";

        [Fact]
        public void Document_ReadAndWrittenBack_KeepsItsValues()
        {
            ImmlDocument doc = (ImmlDocument)new ImmlReader().Read(Imml);
            string written = new ImmlWriter().Write(doc, true, false);
            // Reading the written text again proves that the reader accepts the writer's output.
            ImmlDocument again = (ImmlDocument)new ImmlReader().Read(written);

            Assert.StartsWith("<IMML", written);
            Assert.Equal("Ann", again.Author);
            // The attribute text "2" comes back as the float 2.
            Assert.Equal(2f, again.PhysicsSpeed);
            Primitive box = (Primitive)again.GetElementByName("Box");
            Assert.Equal(PrimitiveType.Cylinder, box.Type);
            // The text "1,2,3" is parsed into a Vector3.
            Assert.Equal(new Vector3(1, 2, 3), box.Position);
            Assert.Equal("hi", ((Text)again.GetElementByName("Label")).Value);
            Assert.Equal(LightType.Point, ((Light)again.GetElementByName("Sun")).Type);
            Assert.Equal("run()", ((Script)again.GetElementByName("Go")).Payload);
        }

        [Fact]
        public void Reader_PutsNestedElementsUnderTheirParent()
        {
            ImmlDocument doc = (ImmlDocument)new ImmlReader().Read(Imml);

            ImmlElement label = doc.GetElementByName("Label");
            Assert.Same(doc.GetElementByName("Box"), label.Parent);
            // Elements holds direct children only, while GetElementByName searches the whole tree.
            Assert.DoesNotContain(label, doc.Elements);
            Assert.Same(doc, doc.GetElementByName("Sun").Parent);
        }

        [Fact]
        public void Writer_LeavesDefaultsOut()
        {
            Sound sound = new Sound() { Source = "a.wav", Volume = 0f };

            string written = new ImmlWriter().Write(sound, false);

            Assert.Contains("Source=\"a.wav\"", written);
            // Volume 0 is written out, so 0 is not the default volume.
            Assert.Contains("Volume=\"0\"", written);
            Assert.DoesNotContain("Pitch", written);
            Assert.DoesNotContain("Spatial", written);
            Assert.DoesNotContain("Position", written);
            Assert.DoesNotContain("GlobalIllumination", new ImmlWriter().Write(new ImmlDocument(), true, false));
            // Light and Portal omit their Type attribute when it is left at its default.
            Assert.DoesNotContain("Type=", new ImmlWriter().Write(new Light(), false));
            Assert.DoesNotContain("Type=", new ImmlWriter().Write(new Portal(), false));
        }

        [Fact]
        public void Writer_NestsUnderImmlOnlyWhenAsked()
        {
            Assert.StartsWith("<Sound", new ImmlWriter().Write(new Sound(), false));
            // The second argument true wraps the element in an IMML root.
            Assert.StartsWith("<IMML>", new ImmlWriter().Write(new Sound(), true));
        }

        [Fact]
        public void Script_ToImmlAndFromImml_RoundTrip()
        {
            // "a < b" contains a markup character, so the round trip shows it is escaped on the
            // way out and restored on the way in.
            Script script = new Script() { Payload = "a < b", Source = "s.js" };

            Script other = new Script();
            other.FromImml(script.ToImml());

            Assert.Equal("a < b", other.Payload);
            Assert.Equal("s.js", other.Source);
        }

        [Fact]
        public void Model_FromImml_ReadsItsOwnValues()
        {
            Engines engines = new Engines();
            Model model = new Model() { Source = "car.x", Animation = "Drive", Position = new Vector3(1, 2, 3) };
            model.Add(new Text() { Name = "Plate" });
            model.SetParkEngine(engines.Engine);

            Model other = new Model();
            other.SetParkEngine(engines.Engine);
            other.FromImml(model.ToImml());

            Assert.Equal("car.x", other.Source);
            Assert.Equal("Drive", other.Animation);
            Assert.Equal(new Vector3(1, 2, 3), other.Position);
            // FromImml rebuilds the child element as well as the attributes.
            Assert.True(other.ContainsName("Plate"));
        }

        [Fact]
        public void Web_FromImml_WithoutAPhysicsChild_KeepsADefaultPhysics()
        {
            Web web = new Web();
            // The text has no Physics child, so the web keeps a default physics that is disabled.
            web.FromImml("<Web Source=\"http://127.0.0.1/a.html\" />");

            Assert.Equal("http://127.0.0.1/a.html", web.Source);
            Assert.False(web.Physics.Enabled);
        }
    }
}
