using System.Linq;

namespace MelleVex.Data
{
    /// <summary>
    /// Represents an element which can be converted to and from Imml.
    /// </summary>
    public interface IImmlConvertible
    {
        /// <summary>
        /// Gets the Imml of this element.
        /// </summary>
        /// <returns>A string representing the element in Imml.</returns>
        string ToImml();

        /// <summary>
        /// Gets this element from the specified Imml.
        /// </summary>
        /// <param name="imml">The imml markup which should reference this element.</param>
        void FromImml(string imml);
    }
}
