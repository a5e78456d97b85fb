using MelleVex.Data;

namespace Imml.Scene
{
    /// <summary>
    /// ImmlElement writer interface
    /// </summary>
    public interface IImmlWriter
    {
        /// <summary>
        /// Write ImmlElement to imml
        /// </summary>
        /// <param name="element">Element to convert to imml</param>
        /// <param name="autoNestUnderIMMLElement">Whether or not to auto nest the collection within an open and close ISLE element</param>
        /// <returns>Returns imml string</returns>
        string Write(ImmlElement element, bool autoNestUnderIMMLElement);


        /// <summary>
        /// Write ImmlElementCollection to imml
        /// </summary>
        /// <param name="collection">Collection to convert to imml</param>
        /// <param name="autoNestUnderIMMLElement">Whether or not to auto nest the collection within an open and close ISLE element</param>
        /// <param name="topLevelOnly">Whether or not to only serialize the top most level of nodes in the collection</param>
        /// <returns>Returns imml string</returns>
        string Write(IImmlElementCollection collection, bool autoNestUnderIMMLElement, bool topLevelOnly);

        /// <summary>
        /// Write an ImmlCollection to a file
        /// by specifing a path
        /// </summary>
        /// <param name="collection">The collection</param>
        /// <param name="path">The path</param>
        void Write(IImmlElementCollection collection, string path);
    }
}
