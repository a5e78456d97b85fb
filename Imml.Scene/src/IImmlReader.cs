using System.Linq;
using MelleVex.Data;

namespace Imml.Scene
{
	/// <summary>
	/// ImmlElement reader interface
	/// </summary>
    public interface IImmlReader
    {
        /// <summary>
        /// Read element
        /// </summary>
        /// <param name="imml">string to read from</param>        
        ImmlElement Read(string imml);


        /// <summary>
        /// Read element
        /// </summary>
        /// <param name="imml">string to read from</param>
        /// <param name="destinationElement">Element to read to</param>
        void Read(string imml, ImmlElement destinationElement);

        /// <summary>
        /// Read collection
        /// </summary>
        /// <param name="imml">imml to read from</param>
        /// <param name="destinationCollection">collection to read to</param>
        void Read(string imml, ImmlElementCollection destinationCollection);
    }
}
