/*
 * Reads XML files, byte arrays or memory streams of items, checks them against a schema embedded
 * in the assembly, and turns the result into a list of Item objects. A single XmlReaderSettings is
 * built in the constructor and reused for every load. Each Read overload loads an XmlDocument and
 * hands it to _Read, which walks Item elements and passes their children to the matching _Process
 * helper. Every helper fills its object through _ProcessAttributes, which copies each XML
 * attribute onto the property with the same name using reflection.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System.Reflection;
using Vallerel.IO;
using System.Xml.Schema;
using System.Diagnostics;

namespace Vallerel.IO
{
    public class VallerelReader
    {
        /// <summary>
        /// Holds the compiled schema and the log handler; every load by this instance shares it.
        /// </summary>
        private XmlReaderSettings _ReaderSettings;

        public VallerelReader()
        {
            // The schema is read from an embedded resource, so it must be compiled into the
            // assembly under this exact name.
            Stream schemaStream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vallerel.vallerel.xsd");
            _ReaderSettings = new XmlReaderSettings();
            // Because a handler is attached, schema validation errors are passed to it rather than
            // thrown, so an invalid document still loads.
            _ReaderSettings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);
            using (schemaStream)
            {
                // Problems found while reading the schema itself are sent to the same logging
                // handler.
                _ReaderSettings.Schemas.Add(XmlSchema.Read(schemaStream, new ValidationEventHandler(settings_ValidationEventHandler)));
            }
            // Without ValidationType.Schema the readers built from these settings would ignore the
            // schemas added above.
            _ReaderSettings.ValidationType = ValidationType.Schema;
        }

        /// <summary>
        /// Only logs the message, so content that fails validation still reaches the mapping code.
        /// </summary>
        void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            Debug.WriteLine("Vallerel VALIDATION FAILURE: " + e.Message);
        }

        /// <summary>
        /// The reader starts at the stream's current position, so a caller that has just written
        /// into the stream must rewind it first.
        /// </summary>
        public XmlDocument LoadXmlDocument(MemoryStream ms)
        {
            XmlReader reader = XmlReader.Create(ms, _ReaderSettings);
            XmlDocument xDoc = new XmlDocument();
            xDoc.Load(reader);

            return xDoc;
        }

        public XmlDocument LoadXmlDocument(string filePath)
        {
            XmlDocument xDoc = new XmlDocument();
            // Disposing the reader closes the file as soon as the document is loaded.
            using (XmlReader reader = XmlReader.Create(filePath, _ReaderSettings))
            {
                xDoc.Load(reader);
            }

            return xDoc;
        }

        public List<Item> Read(string path)
        {
            XmlDocument xDoc = LoadXmlDocument(path);
            return _Read(xDoc);
        }

        public List<Item> Read(MemoryStream ms)
        {
            XmlDocument xDoc = LoadXmlDocument(ms);
            return _Read(xDoc);
        }

        /// <summary>
        /// The new stream starts at position zero, so the whole array is parsed.
        /// </summary>
        public List<Item> Read(byte[] bytes) { return Read(new MemoryStream(bytes)); }

        private List<Item> _Read(XmlDocument xDoc)
        {
            List<Item> items = new List<Item>();

            // Only direct children of the root named exactly "Item" are mapped; other nodes are
            // ignored, and a root with no Item children gives an empty list.
            foreach (XmlNode node in xDoc.DocumentElement.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Element && node.Name == "Item")
                    items.Add(_ProcessItem(node));
            }

            return items;
        }

        /// <summary>
        /// Repeated History or Permissions blocks append to the same lists, each Asset adds one
        /// entry, and a second Description replaces the first.
        /// </summary>
        private Item _ProcessItem(XmlNode node)
        {
            Item item = new Item();
            _ProcessAttributes(node.Attributes, item);

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    switch (child.Name)
                    {
                        case "History":
                            item.History.AddRange(_ProcessHistory(child));
                            break;
                        case "Permissions":
                            item.Permissions.AddRange(_ProcessPermissions(child));
                            break;
                        case "Asset":
                            item.Assets.Add(_ProcessAsset(child));
                            break;
                        case "Description":
                            item.Description = child.InnerText;
                            break;
                    }
                }
            }

            return item;
        }

        private List<History> _ProcessHistory(XmlNode node)
        {
            List<History> list = new List<History>();

            // Each element child becomes a History no matter what its tag name is.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    History h = new History();
                    _ProcessAttributes(child.Attributes, h);
                    list.Add(h);
                }
            }

            return list;
        }

        private List<Permission> _ProcessPermissions(XmlNode node)
        {
            List<Permission> list = new List<Permission>();

            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    Permission p = new Permission();
                    _ProcessAttributes(child.Attributes, p);

                    // The element name is checked after the attributes are copied, so it overrides
                    // any Type attribute. For example, <Blacklist Type="Whitelist"/> ends up as
                    // Blacklist, and any name other than Whitelist counts as Blacklist.
                    if (child.Name == "Whitelist")
                        p.Type = PermissionType.Whitelist;
                    else p.Type = PermissionType.Blacklist;

                    list.Add(p);
                }
            }

            return list;
        }

        private Asset _ProcessAsset(XmlNode node)
        {
            Asset asset = new Asset();
            _ProcessAttributes(node.Attributes, asset);

            // There is no node-type check here, but text and comment nodes are named "#text" and
            // "#comment", so they match no case and are skipped.
            foreach (XmlNode child in node.ChildNodes)
            {
                switch (child.Name)
                {
                    case "Permissions":
                        asset.Permissions.AddRange(_ProcessPermissions(child));
                        break;
                    case "Author":
                        asset.Authors.Add(_ProcessAuthor(child));
                        break;
                    case "Rating":
                        asset.Ratings.AddRange(_ProcessRatings(child));
                        break;
                    case "License":
                        asset.License = child.InnerText;
                        break;
                    case "Parameter":
                        // The Parameter's Key and Value come only from its attributes, and the
                        // pair is then added to the asset's Parameters.
                        Parameter pm = _ProcessParameter(child);
                        asset.Parameters.Add(pm.Key, pm.Value);
                        break;
                }
            }

            return asset;
        }

        private Parameter _ProcessParameter(XmlNode child)
        {
            Parameter p = new Parameter();
            _ProcessAttributes(child.Attributes, p);

            return p;
        }
 
        private List<Rating> _ProcessRatings(XmlNode node)
        {
            List<Rating> ratings = new List<Rating>();

            // Every child element becomes a Rating; comment and text nodes are skipped.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                {
                    Rating r = new Rating();
                    _ProcessAttributes(child.Attributes, r);

                    ratings.Add(r);
                }
            }

            return ratings;
        }

        private Author _ProcessAuthor(XmlNode child)
        {
            Author author = new Author();
            _ProcessAttributes(child.Attributes, author);
            // InnerText joins the text of all descendant nodes, so text in nested markup ends up
            // in Description too.
            author.Description = child.InnerText;

            return author;
        }
       
        /// <summary>
        /// Attribute names must match public property names exactly, including case. Enum, DateTime
        /// and int properties are converted from the attribute text, and string properties take the
        /// text as it is.
        /// </summary>
        private static void _ProcessAttributes(XmlAttributeCollection collection, object ownerObject)
        {
            foreach (XmlAttribute attribute in collection)
            {
                // Only the bare "xmlns" attribute is skipped; a prefixed one such as "xmlns:x"
                // falls through to the property lookup.
                if (!attribute.Name.Equals("xmlns"))
                {
                    try
                    {
                        // GetProperty returns null when there is no matching property, and the
                        // next line then throws a NullReferenceException. The catch below logs it,
                        // so unknown attributes are skipped.
                        PropertyInfo pInfo = ownerObject.GetType().GetProperty(attribute.Name);
                        object value = attribute.Value;
                        if (pInfo.PropertyType == typeof(PermissionType))
                        {
                            // Enum.Parse is case-sensitive here and throws ArgumentException for
                            // an unknown name. No catch below handles that, so it escapes from
                            // Read.
                            value = Enum.Parse(typeof(PermissionType), attribute.Value);
                        }
                        else if (pInfo.PropertyType == typeof(RatingCategory))
                        {
                            value = Enum.Parse(typeof(RatingCategory), attribute.Value);
                        }

                        else if (pInfo.PropertyType == typeof(RatingValue))
                        {
                            value = Enum.Parse(typeof(RatingValue), attribute.Value);
                        }
                        else if (pInfo.PropertyType == typeof(DateTime))
                        {
                            // DateTime.Parse uses the current culture, so the same date text can
                            // parse differently on another machine. Text it cannot read throws a
                            // FormatException that reaches the caller.
                            value = DateTime.Parse(attribute.Value);
                        }

                        else if (pInfo.PropertyType == typeof(int))
                        {
                            value = Convert.ToInt32(attribute.Value);
                        }

                        else if (pInfo.PropertyType != typeof(string))
                        {
                            // This exception is not one of the caught types, so it ends the whole
                            // Read call.
                            throw new Exception("Missing conversion for this property type: " + pInfo.PropertyType);
                        }
                        
                        pInfo.SetValue(ownerObject, value, null);
                    }
                    catch (TypeLoadException tex) { Debug.Write("TypeLoad EXCEPTION: " + tex.Message); }
                    catch (NullReferenceException) { Debug.WriteLine("NullRef in Vallerel reader. New property added to index?"); }
                }
            }
        }
    }
}
