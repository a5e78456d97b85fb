using System;

namespace MelleVex.Data.Exceptions
{
    /// <summary>
    /// Raised when no element has the name or ID looked up.
    /// </summary>
    public class ElementNotFoundException : Exception
    {
        public ElementNotFoundException(string element)
            : base("Element not found: " + element)
        {

        }
    }
}
