using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using Imml.Scene;
using MelleVex.Data;
using MelleVex.Data.Exceptions;
using MelleVex.Imml.Logging;

namespace MelleVex.Imml.IO
{
    /// <summary>
    /// Reads IMML: each XML element becomes the element the factory creates for its tag, its
    /// attributes are set through TypeConvert and its children are added to it. An IMML root
    /// element is read as a document.
    /// </summary>
    public class ImmlReader : IImmlReader
    {
        public ImmlElement Read(string imml)
        {
            XmlElement root = _Load(imml);

            ImmlElement element = root.Name == ImmlWriter.RootElementName ? ImmlElementFactory.CreateDocument() : _Create(root);
            if (element == null)
                throw new MarkupException("Unknown element '" + root.Name + "'");

            _Read(root, element);
            return element;
        }

        public void Read(string imml, ImmlElement destinationElement)
        {
            _Read(_Source(_Load(imml), destinationElement), destinationElement);
        }

        public void Read(string imml, ImmlElementCollection destinationCollection)
        {
            _Read(_Source(_Load(imml), destinationCollection), destinationCollection);
        }

        XmlElement _Load(string imml)
        {
            XmlDocument document = new XmlDocument();
            try
            {
                document.LoadXml(imml);
            }
            catch (XmlException e)
            {
                throw new MarkupException(e.Message, e.LineNumber, e.LinePosition);
            }
            return document.DocumentElement;
        }

        /// <summary>
        /// An element wrapped alone in IMML is read from inside the wrapper, unless the destination
        /// is itself a document.
        /// </summary>
        XmlElement _Source(XmlElement root, ImmlElement destination)
        {
            if (root.Name != ImmlWriter.RootElementName || destination is IImmlDocument)
                return root;

            XmlElement only = null;
            foreach (XmlNode node in root.ChildNodes)
            {
                if (!(node is XmlElement))
                    continue;
                if (only != null)
                    return root;
                only = node as XmlElement;
            }
            return only != null && only.Name == destination.GetType().Name ? only : root;
        }

        ImmlElement _Create(XmlElement node)
        {
            ImmlElement element = ImmlElementFactory.CreateElement(node.Name);
            if (element == null)
            {
                ImmlLogger.Log(new ImmlMessage(node.GetAttribute("Name"), ElementType.All, ImmlMessageCategory.Error, "Unknown element '" + node.Name + "' was skipped"));
            }
            return element;
        }

        /// <summary>
        /// Values are set before a child is added, so its parent sees them when it takes the
        /// child in; the child's own children follow once it has its place in the tree.
        /// </summary>
        void _Read(XmlElement node, ImmlElement element)
        {
            _ReadValues(node, element);
            _ReadChildren(node, element);
        }

        void _ReadChildren(XmlElement node, ImmlElement element)
        {
            if (!(element is ImmlElementCollection))
                return;

            foreach (XmlNode childNode in node.ChildNodes)
            {
                if (!(childNode is XmlElement))
                    continue;

                ImmlElement child = _Create(childNode as XmlElement);
                if (child == null)
                    continue;

                _ReadValues(childNode as XmlElement, child);
                (element as ImmlElementCollection).Add(child);
                _ReadChildren(childNode as XmlElement, child);
            }
        }

        void _ReadValues(XmlElement node, ImmlElement element)
        {
            List<PropertyInfo> properties = ImmlWriter.GetValueProperties(element.GetType());
            foreach (XmlAttribute attribute in node.Attributes)
            {
                PropertyInfo property = properties.Find((p) => p.Name == attribute.Name);
                if (property == null)
                {
                    ImmlLogger.Log(new ImmlMessage(element.Name, ImmlElementFactory.GetType(element), ImmlMessageCategory.Warning, "Unknown attribute '" + attribute.Name + "' was ignored"));
                    continue;
                }

                try
                {
                    property.SetValue(element, TypeConvert.Parse(attribute.Value, property.PropertyType), null);
                }
                catch (Exception e)
                {
                    ImmlLogger.Log(new ImmlMessage(element.Name, ImmlElementFactory.GetType(element), ImmlMessageCategory.Error, "Invalid value '" + attribute.Value + "' for " + attribute.Name + ": " + e.Message));
                }
            }
        }
    }
}
