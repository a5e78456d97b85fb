/*
 * Turns an ItemContainer into a Vallerel XML string, or into a file through the path overloads,
 * which build that string, parse it again and save it. Write creates one namespaced root and one
 * Item element per item. _WriteItem and the Asset overload of _WriteAttributes reflect over public
 * properties. Names accepted by _IsItemChildNode or _IsAssetChildNode go to the matching branch
 * and become child elements. All other names become plain attributes, except the ones excluded by
 * name. The schema set is loaded once per writer from an embedded resource and attached to every
 * document Write builds.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml;
using System.IO;
using System.Reflection;

namespace Vallerel.IO
{
    /// <summary>
    /// Builds the Vallerel XML document from items by reflecting over their public properties, so
    /// adding a property to Item or Asset changes the output unless it is routed or excluded here.
    /// </summary>
    public class VallerelWriter
    {
        #region Private Fields

        /// <summary>
        /// Filled once in the constructor and shared by every Write call on this instance.
        /// </summary>
        private XmlSchemaSet _SchemaSet;

        /// <summary>
        /// Every element created here uses this namespace URI; attributes are created without it.
        /// </summary>
        private readonly string VALLEREL_NAMESPACE = "http://schemas.mellevex.com/2009/Vallerel/";

        #endregion Private Fields


        #region Constructors

        public VallerelWriter()
        {
            // The name must match the embedded resource exactly; GetManifestResourceStream returns
            // null when nothing is embedded under it, and the constructor then cannot read a
            // schema.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Vallerel.vallerel.xsd");

            _SchemaSet = new XmlSchemaSet();
            // The stream is disposed once the schema has been read. With a null handler, errors in
            // the schema are thrown rather than reported.
            using (stream)
            {
                _SchemaSet.Add(XmlSchema.Read(stream, null));
            }
        }

        #endregion Constructors


        #region Public Methods

        /// <summary>
        /// Items are written in list order. With no items the result is an empty Vallerel root
        /// element.
        /// </summary>
        public string Write(ItemContainer container)
        {
            XmlDocument doc = new XmlDocument();

            // Attaching the schemas does not check the nodes built below against them.
            doc.Schemas.Add(_SchemaSet);

            // Only elements get the Vallerel namespace; attributes are created without one and
            // stay unqualified.
            XmlNode root = doc.CreateNode(XmlNodeType.Element, "Vallerel", VALLEREL_NAMESPACE);

            // Each Item element is created by doc, so it can be appended to root before root
            // itself is attached. Items appear in list order.
            foreach (Item item in container.Items)
                root.AppendChild(_WriteItem(item, doc));

            doc.AppendChild(root);

            // No XML declaration node is ever created, so the string starts directly with the
            // Vallerel element.
            return doc.OuterXml;
        }

        #endregion

        #region Private/Protected Methods

        private XmlNode _WriteItem(Item item, XmlDocument xDoc)
        {
            XmlElement xItem = (XmlElement)xDoc.CreateNode(XmlNodeType.Element, "Item", VALLEREL_NAMESPACE);

            // Reflection returns the properties in no guaranteed order, so the order of attributes
            // and child elements follows whatever GetProperties gives.
            PropertyInfo[] properties = item.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object data = property.GetValue(item, null);

                if (_IsItemChildNode(property.Name))
                {
                    // Each asset becomes its own Asset element directly under Item, with no
                    // wrapper element. An empty list adds nothing, and a null list throws when
                    // enumerated.
                    if (property.Name == "Assets")
                    {
                        List<Asset> assets = data as List<Asset>;

                        foreach (Asset asset in assets)
                        {
                            xItem.AppendChild(_WriteAsset(xDoc, asset));

                        }

                    }
                    else if (property.Name == "Permissions")
                    {
                        List<Permission> permissions = data as List<Permission>;

                        // The Permissions wrapper is written only when the list has at least one
                        // entry; History below follows the same rule.
                        if (permissions.Count > 0)
                            xItem.AppendChild(_WritePermissions(xDoc, permissions));

                    }
                    else if (property.Name == "History")
                    {
                        List<History> history = data as List<History>;

                        if (history.Count > 0)
                            xItem.AppendChild(_WriteHistory(xDoc, history));
                    }
                    else if (property.Name == "Description")
                    {
                        string description = data as string;

                        // A null or empty description produces no Description element at all.
                        if (!string.IsNullOrEmpty(description))
                        {
                            XmlNode xDescription = xDoc.CreateNode(XmlNodeType.Element, "Description", VALLEREL_NAMESPACE);
                            xDescription.AppendChild(xDoc.CreateTextNode(description));

                            xItem.AppendChild(xDescription);
                        }
                    }
                }
                else
                {
                    // Every other property becomes an attribute even when its value is empty,
                    // because Convert.ToString turns null into an empty string. For example, Title
                    // "Foo" gives Title="Foo" and a null Title gives Title="".
                    if (property.Name != "ID" && property.Name != "AudienceTags" && property.Name != "ContentTags")
                    {

                        XmlAttribute attribute = xDoc.CreateAttribute(property.Name);
                        attribute.Value = Convert.ToString(data);

                        xItem.Attributes.Append(attribute);
                    }
                }
            }

            return xItem;

        }

        private XmlNode _WritePermissions(XmlDocument xDoc, List<Permission> permissions)
        {
            XmlNode xPermissions = xDoc.CreateNode(XmlNodeType.Element, "Permissions", VALLEREL_NAMESPACE);

            foreach (Permission permission in permissions)
            {
                // The element is named after the enum member, so it is either Whitelist or
                // Blacklist.
                XmlNode xPermission = xDoc.CreateNode(XmlNodeType.Element, permission.Type.ToString(), VALLEREL_NAMESPACE);
                _WriteAttributes(permission, xPermission, xDoc);

                xPermissions.AppendChild(xPermission);
            }

            return xPermissions;
        }

        /// <summary>
        /// Each of the three attributes is written only when its string is neither null nor empty,
        /// so a permission with only a Scope yields a single Scope attribute.
        /// </summary>
        private void _WriteAttributes(Permission permission, XmlNode node, XmlDocument xDoc)
        {
            XmlAttribute attribute;

            if (!string.IsNullOrEmpty(permission.Context))
            {
                attribute = xDoc.CreateAttribute("Context");
                attribute.Value = permission.Context;

                node.Attributes.Append(attribute);
            }

            if (!string.IsNullOrEmpty(permission.Scope))
            {
                attribute = xDoc.CreateAttribute("Scope");
                attribute.Value = permission.Scope;

                node.Attributes.Append(attribute);
            }

            if (!string.IsNullOrEmpty(permission.Value))
            {
                attribute = xDoc.CreateAttribute("Value");
                attribute.Value = permission.Value;

                node.Attributes.Append(attribute);
            }
        }

        private XmlNode _WriteHistory(XmlDocument xDoc, List<History> historyList)
        {
            XmlNode xHistory = xDoc.CreateNode(XmlNodeType.Element, "History", VALLEREL_NAMESPACE);

            foreach (History entry in historyList)
            {
                XmlNode xEntry = xDoc.CreateNode(XmlNodeType.Element, "Entry", VALLEREL_NAMESPACE);
                // The overload is chosen by the static type of entry, which is History here.
                _WriteAttributes(entry, xEntry, xDoc);

                xHistory.AppendChild(xEntry);
            }

            return xHistory;
        }

        private void _WriteAttributes(History entry, XmlNode node, XmlDocument xDoc)
        {
            // Date and Source are always written. Convert.ToString formats formattable values
            // using the current culture, so the text can differ between machines.
            XmlAttribute attribute = xDoc.CreateAttribute("Date");
            attribute.Value = Convert.ToString(entry.Date);
            node.Attributes.Append(attribute);

            attribute = xDoc.CreateAttribute("Source");
            attribute.Value = Convert.ToString(entry.Source);
            node.Attributes.Append(attribute);
        }

        private XmlNode _WriteAsset(XmlDocument xDoc, Asset asset)
        {
            XmlNode xAsset = xDoc.CreateNode(XmlNodeType.Element, "Asset", VALLEREL_NAMESPACE);
            _WriteAttributes(asset, xAsset, xDoc);

            return xAsset;
        }

        /// <summary>
        /// Unlike _WriteItem, this excludes no ID property. Plain attributes are only added when
        /// their text is non-empty.
        /// </summary>
        private void _WriteAttributes(Asset asset, XmlNode assetNode, XmlDocument xDoc)
        {
            PropertyInfo[] properties = asset.GetType().GetProperties();

            foreach (PropertyInfo property in properties)
            {
                object data = property.GetValue(asset, null);

                if (_IsAssetChildNode(property.Name))
                {
                    if (property.Name == "Ratings")
                    {
                        List<Rating> ratings = data as List<Rating>;

                        if (ratings.Count > 0)
                            assetNode.AppendChild(_WriteRatings(xDoc, ratings));

                    }
                    else if (property.Name == "Parameters")
                    {
                        // Each pair becomes a separate Parameter element directly under Asset, in
                        // the dictionary's enumeration order.
                        Dictionary<string, string> parameters = data as Dictionary<string, string>;

                        foreach (KeyValuePair<string, string> parameter in parameters)
                        {
                            assetNode.AppendChild(_WriteParameter(xDoc, parameter.Key, parameter.Value));
                        }

                    }
                    else if (property.Name == "Permissions")
                    {
                        List<Permission> permissions = data as List<Permission>;

                        if (permissions.Count > 0)
                            assetNode.AppendChild(_WritePermissions(xDoc, permissions));

                    }
                    else if (property.Name == "Authors")
                    {
                        List<Author> authors = data as List<Author>;

                        // One Author element per entry, directly under Asset; an empty list adds
                        // nothing.
                        foreach (Author author in authors)
                        {
                            assetNode.AppendChild(_WriteAuthor(xDoc, author));
                        }
                    }
                    else if (property.Name == "License")
                    {
                        string license = data as string;
                        
                        // A null or empty license produces no License element.
                        if (!string.IsNullOrEmpty(license))
                        {
                            XmlNode xLicense = xDoc.CreateNode(XmlNodeType.Element, "License", VALLEREL_NAMESPACE);
                            xLicense.AppendChild(xDoc.CreateTextNode(license));
                        
                            assetNode.AppendChild(xLicense);
                        }
                    }
                }
                else
                {
                    if (property.Name != "AudienceTags" && property.Name != "ContentTags")
                    {

                        XmlAttribute attribute = xDoc.CreateAttribute(property.Name);
                        attribute.Value = Convert.ToString(data);

                        // The attribute is created before the check but appended only when
                        // non-empty. A null or empty property therefore leaves no trace on the
                        // Asset element.
                        if (!string.IsNullOrEmpty(attribute.Value))
                            assetNode.Attributes.Append(attribute);
                    }
                }
            }
        }

        private XmlNode _WriteParameter(XmlDocument xDoc, string key, string value)
        {
            XmlNode xParameter = xDoc.CreateNode(XmlNodeType.Element, "Parameter", VALLEREL_NAMESPACE);

            XmlAttribute xKey = xDoc.CreateAttribute("Key");
            xKey.Value = key;

            xParameter.Attributes.Append(xKey);

            XmlAttribute xValue = xDoc.CreateAttribute("Value");
            xValue.Value = value;

            xParameter.Attributes.Append(xValue);


            return xParameter;
        }

        private XmlNode _WriteAuthor(XmlDocument xDoc, Author author)
        {
            XmlNode xAuthor = xDoc.CreateNode(XmlNodeType.Element, "Author", VALLEREL_NAMESPACE);

            // Name, Email and Uri are appended unconditionally, whatever their values.
            XmlAttribute xName = xDoc.CreateAttribute("Name");
            xName.Value = author.Name;

            xAuthor.Attributes.Append(xName);

            XmlAttribute xEmail = xDoc.CreateAttribute("Email");
            xEmail.Value = author.Email;

            xAuthor.Attributes.Append(xEmail);

            XmlAttribute xUri = xDoc.CreateAttribute("Uri");
            xUri.Value = author.Uri;

            xAuthor.Attributes.Append(xUri);

            // The description becomes text content inside the Author element rather than an
            // attribute.
            if (!string.IsNullOrEmpty(author.Description))
                xAuthor.AppendChild(xDoc.CreateTextNode(author.Description));


            return xAuthor;
        }

        private XmlNode _WriteRatings(XmlDocument xDoc, List<Rating> ratingsList)
        {
            // The wrapper holding the Entry elements is named Rating. It is only built when the
            // asset has at least one rating.
            XmlNode xRatings = xDoc.CreateNode(XmlNodeType.Element, "Rating", VALLEREL_NAMESPACE);

            foreach (Rating entry in ratingsList)
            {
                XmlNode xEntry = xDoc.CreateNode(XmlNodeType.Element, "Entry", VALLEREL_NAMESPACE);
                _WriteAttributes(entry, xEntry, xDoc);

                xRatings.AppendChild(xEntry);
            }

            return xRatings;
        }

        private void _WriteAttributes(Rating entry, XmlNode entryNode, XmlDocument xDoc)
        {
            // Enum values are written by member name. For example, RatingCategory.Violence with
            // RatingValue.High gives Category="Violence" Value="High".
            XmlAttribute attribute = xDoc.CreateAttribute("Category");
            attribute.Value = Convert.ToString(entry.Category);

            entryNode.Attributes.Append(attribute);

            attribute = xDoc.CreateAttribute("Value");
            attribute.Value = Convert.ToString(entry.Value);

            entryNode.Attributes.Append(attribute);
        }

        /// <summary>
        /// Must stay in step with the branches in the Asset overload of _WriteAttributes. A name
        /// listed here without a branch is silently dropped. A name not listed here falls through
        /// to become an attribute.
        /// </summary>
        private bool _IsAssetChildNode(string propertyName)
        {
            if (propertyName == "Ratings")
                return true;

            if (propertyName == "Permissions")
                return true;

            if (propertyName == "Parameters")
                return true;

            if (propertyName == "License")
                return true;

            if (propertyName == "Authors")
                return true;

            return false;
        }

        /// <summary>
        /// Must stay in step with the branches in _WriteItem. Removing a name here turns that
        /// property into an attribute holding its Convert.ToString text.
        /// </summary>
        private bool _IsItemChildNode(string propertyName)
        {
            if (propertyName == "Assets")
                return true;

            if (propertyName == "Permissions")
                return true;

            if (propertyName == "History")
                return true;

            if (propertyName == "Description")
                return true;

            return false;
        }

        #endregion Private/Protected Methods

        #region Public Methods

        /// <summary>
        /// The string from Write is parsed again into a fresh document before saving. Save writes
        /// to the given path and replaces any file already there.
        /// </summary>
        public void Write(ItemContainer container, string path)
        {
            string data = Write(container);

            XmlDocument xDoc = new XmlDocument();

            xDoc.LoadXml(data);

            xDoc.Save(path);
        }

        public void Write(Item item, string path)
        {
            // A single item is wrapped in a new one-element container, so the file has the same
            // Vallerel root as a multi-item file.
            ItemContainer container = new ItemContainer();
            container.Items = new List<Item>()
            {
                item
            };

            Write(container, path);
        }
        #endregion

    }

}
