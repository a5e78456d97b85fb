/*
 * Loads an XmlDocument from bytes, a stream or a file path through the _ReaderSettings that a
 * subclass prepares. The byte-array and path overloads both funnel into the stream overload, so
 * any schema settings apply to all three.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace MelleVex.ID.IO
{
    public abstract class SchemaReader
    {
        #region Fields

        /// <summary>
        /// Subclasses must fill this before any load method is called; it governs validation for
        /// every overload.
        /// </summary>
        protected XmlReaderSettings _ReaderSettings;

        #endregion

        #region Methods

        public virtual XmlDocument LoadXmlDocument(byte[] bytes)
        {
            // The stream is disposed once the document is fully loaded, which is safe because
            // XmlDocument.Load has read everything it needs by then.
            using (var ms = new MemoryStream(bytes))
            {
                return LoadXmlDocument(ms);
            }
        }

        /// <summary>
        /// Reads from the stream's current position; the stream is left open.
        /// </summary>
        public virtual XmlDocument LoadXmlDocument(MemoryStream ms)
        {
            var xReader = XmlReader.Create(ms, _ReaderSettings);
            var xDoc = new XmlDocument();
            xDoc.Load(xReader);
            return xDoc;
        }

        public virtual XmlDocument LoadXmlDocument(string filePath)
        {
            // Reads the whole file into memory first, then reuses the byte-array path.
            var bytes = File.ReadAllBytes(filePath);
            return LoadXmlDocument(bytes);
        }

        #endregion
    }
}
