/*
 * Parses one profile document with two different readers and checks that both build one entry per
 * Persona child. MelleVex.Profile.IO.ProfileReader reads from a stream into a user with Personas,
 * while MelleVex.ID.IO.ProfileReader reads from a string into a list of profiles.
 */
using System.IO;
using System.Text;
using Xunit;

namespace MelleVex.Tests.Formats
{
    public class ProfileTests
    {
        /// <summary>
        /// The first Persona carries every attribute plus one Account and one Group child; the
        /// second has only an alias, which tests that missing parts do not stop the read.
        /// </summary>
        const string Document =
            "<Profiles>" +
            "<Persona Alias='ann' Email='ann@example.org' AvatarUri='av.png' ProfileImageUri='me.png'>" +
            "<Account Type='GMail' Username='ann@mail.example'/><Group Name='builders'/>" +
            "</Persona><Persona Alias='bob'/></Profiles>";

        [Fact]
        public void ProfileReaderBuildsOnePersonaPerChild()
        {
            var user = new MelleVex.Profile.IO.ProfileReader().Read(new MemoryStream(Encoding.UTF8.GetBytes(Document)));

            Assert.Equal(2, user.Personas.Count);
            var ann = user.Personas[0];
            Assert.Equal("ann", ann.Alias);
            Assert.Equal("ann@example.org", ann.Email);
            Assert.Equal("av.png", ann.AvatarUri);
            Assert.Equal("me.png", ann.ProfileImageUri);
            // An Account element becomes a SocialCollection entry keyed by its Type attribute,
            // with Username as the value.
            Assert.Equal("ann@mail.example", ann.SocialCollection["GMail"]);
            // This reader gives groups as objects with a Name, whereas the ID reader below gives
            // them as plain strings.
            Assert.Equal("builders", Assert.Single(ann.Groups).Name);
            Assert.Equal("bob", user.Personas[1].Alias);
        }

        [Fact]
        public void IdProfileReaderBuildsOneProfilePerChild()
        {
            var profiles = new MelleVex.ID.IO.ProfileReader().Read(Document);

            Assert.Equal(2, profiles.Count);
            Assert.Equal("ann", profiles[0].Alias);
            Assert.Equal("me.png", profiles[0].ProfileImageUri);
            Assert.Equal("ann@example.org", profiles[0].Email);
            Assert.Equal("ann@mail.example", profiles[0].SocialCollection["GMail"]);
            Assert.Equal("builders", Assert.Single(profiles[0].Groups));
        }
    }
}
