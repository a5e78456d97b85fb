using System;
using MelleVex.Data;
namespace Imml.Scene
{
    /// <summary>
    /// Interface for a document
    /// </summary>
    public interface IImmlContainer : IImmlElementCollection, IImmlElement
    {
        /// <summary>
        /// Host uri
        /// </summary>
        System.Uri HostUri
        {
            // The base address for the document.
            get;
            set;
        }
    }
}
