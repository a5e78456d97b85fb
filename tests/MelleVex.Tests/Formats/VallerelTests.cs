/*
 * Covers the Vallerel catalogue format: VallerelWriter turns an ItemContainer into an XML string,
 * and VallerelReader turns UTF-8 bytes back into a list of Items. Catalogue builds a fixture that
 * fills every kind of child element. The tests check the round trip, how the reader handles odd
 * attributes and comments, and that the embedded schema accepts writer output. Validate is shared
 * with PluginTests. A last test covers VallerelUtil's sorting of file names by extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using Vallerel;
using Vallerel.IO;
using Xunit;

namespace MelleVex.Tests.Formats
{
    public class VallerelTests
    {
        /// <summary>
        /// Each collection gets one entry so that, after a round trip, Assert.Single proves it was
        /// neither dropped nor duplicated.
        /// </summary>
        internal static ItemContainer Catalogue()
        {
            var asset = new Asset { Source = "http://host/ship.x", Type = "Model", Size = 42, License = "MIT" };
            asset.Authors.Add(new Author { Name = "Ann", Email = "ann@example.org", Uri = "http://ann", Description = "modeller" });
            asset.Ratings.Add(new Rating { Category = RatingCategory.Violence, Value = RatingValue.Medium });
            asset.Permissions.Add(new Permission { Type = PermissionType.Blacklist, Context = "ctx", Scope = "All" });
            asset.Parameters.Add("MelleVexVersion", "1.2");

            // Created has an unspecified DateTimeKind; the read-back check needs an equal date and
            // time.
            var item = new Item { Name = "Ship", Publisher = "pub", Description = "A ship", Created = new DateTime(2009, 3, 4, 5, 6, 7) };
            item.Assets.Add(asset);
            item.Permissions.Add(new Permission { Type = PermissionType.Whitelist, Value = "user" });
            item.History.Add(new History { Date = new DateTime(2008, 1, 2, 3, 4, 5), Source = "http://old" });

            return new ItemContainer { Items = new List<Item> { item } };
        }

        [Fact]
        public void WrittenCatalogueReadsBack()
        {
            string xml = new VallerelWriter().Write(Catalogue());

            List<Item> items = new VallerelReader().Read(Encoding.UTF8.GetBytes(xml));

            Item item = Assert.Single(items);
            Assert.Equal("Ship", item.Name);
            Assert.Equal("pub", item.Publisher);
            Assert.Equal("A ship", item.Description);
            Assert.Equal(new DateTime(2009, 3, 4, 5, 6, 7), item.Created);
            Assert.Equal(PermissionType.Whitelist, Assert.Single(item.Permissions).Type);
            Assert.Equal("user", item.Permissions[0].Value);
            Assert.Equal("http://old", Assert.Single(item.History).Source);
            Assert.Equal(new DateTime(2008, 1, 2, 3, 4, 5), item.History[0].Date);

            Asset asset = Assert.Single(item.Assets);
            Assert.Equal("http://host/ship.x", asset.Source);
            Assert.Equal(42, asset.Size);
            Assert.Equal("MIT", asset.License);
            Assert.Equal("modeller", Assert.Single(asset.Authors).Description);
            Assert.Equal("ann@example.org", asset.Authors[0].Email);
            Assert.Equal(RatingCategory.Violence, Assert.Single(asset.Ratings).Category);
            Assert.Equal(RatingValue.Medium, asset.Ratings[0].Value);
            Assert.Equal(PermissionType.Blacklist, Assert.Single(asset.Permissions).Type);
            Assert.Equal("ctx", asset.Permissions[0].Context);
            Assert.Equal("1.2", asset.Parameters["MelleVexVersion"]);
        }

        [Fact]
        public void ReaderStopsOnAnAttributeOfAnUnconvertibleType()
        {
            // History is a collection, so the text "a" cannot be converted to it.
            string xml = "<Vallerel xmlns='http://schemas.mellevex.com/2009/Vallerel/'><Item Name='x' History='a'/></Vallerel>";

            // Assert.Throws needs the exact type System.Exception; a derived exception such as
            // FormatException would fail this test.
            var ex = Assert.Throws<Exception>(() => new VallerelReader().Read(Encoding.UTF8.GetBytes(xml)));
            Assert.Contains("Missing conversion", ex.Message);
        }

        [Fact]
        public void ReaderIgnoresAttributesWithNoProperty()
        {
            // An attribute with no matching property is skipped without error, and the known
            // attribute Name is still read.
            string xml = "<Vallerel xmlns='http://schemas.mellevex.com/2009/Vallerel/'><Item Name='x' Unknown='y'/></Vallerel>";

            Assert.Equal("x", Assert.Single(new VallerelReader().Read(Encoding.UTF8.GetBytes(xml))).Name);
        }

        [Fact]
        public void ReaderSkipsCommentsAmongRatingEntries()
        {
            // The comment node comes before the Entry element; the reader must step over it and
            // still find the rating.
            string xml = "<Vallerel xmlns='http://schemas.mellevex.com/2009/Vallerel/'><Item Name='x'><Asset Source='s'>" +
                "<Rating><!-- reviewed --><Entry Category='Violence' Value='Medium'/></Rating></Asset></Item></Vallerel>";

            Asset asset = Assert.Single(Assert.Single(new VallerelReader().Read(Encoding.UTF8.GetBytes(xml))).Assets);
            Assert.Equal(RatingValue.Medium, Assert.Single(asset.Ratings).Value);
        }

        [Fact]
        public void SchemaAcceptsWhatTheWriterWrites()
        {
            Stream xsd = typeof(VallerelReader).Assembly.GetManifestResourceStream("Vallerel.vallerel.xsd");
            var errors = Validate(new VallerelWriter().Write(Catalogue()), xsd);

            Assert.Empty(errors);
            // An Asset placed directly under the root element must cause at least one schema
            // error, which shows the schema actually constrains documents.
            Assert.NotEmpty(Validate("<Vallerel xmlns='http://schemas.mellevex.com/2009/Vallerel/'><Asset/></Vallerel>",
                typeof(VallerelReader).Assembly.GetManifestResourceStream("Vallerel.vallerel.xsd")));
        }

        /// <summary>
        /// Returns every schema error as a message. With a ValidationEventHandler attached,
        /// XmlReader reports errors to the handler instead of throwing, so a single call collects
        /// them all.
        /// </summary>
        internal static List<string> Validate(string xml, Stream xsd)
        {
            var errors = new List<string>();
            var settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            // A null handler for XmlSchema.Read means errors in the schema itself throw instead of
            // being collected.
            settings.Schemas.Add(XmlSchema.Read(xsd, null));
            settings.ValidationEventHandler += (s, e) => errors.Add(e.Message);
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
                while (reader.Read()) { }
            return errors;
        }

        [Fact]
        public void FilesAreSortedByExtension()
        {
            // Extensions match regardless of case, and any directory part of the path is ignored.
            Assert.Equal(ItemType.Sound, VallerelUtil.GetItemType("a/b.OGG"));
            Assert.Equal(ItemType.Background, VallerelUtil.GetItemType("sky.png"));
            // An unrecognised extension falls back to Model instead of failing.
            Assert.Equal(ItemType.Model, VallerelUtil.GetItemType("thing.unknown"));
            Assert.True(VallerelUtil.IsFileMesh("ship.X"));
            Assert.True(VallerelUtil.IsFileValid("clip.wmv"));
            // A name with no extension is not a valid file.
            Assert.False(VallerelUtil.IsFileValid("readme"));
            Assert.Equal(ItemType.Shader, VallerelUtil.ParseType("Shader"));
        }
    }
}
