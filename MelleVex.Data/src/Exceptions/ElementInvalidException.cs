/*
 * Exception type that carries only a caller-supplied message, passed unchanged to Exception.
 */
using System;

namespace MelleVex.Data.Exceptions
{
    public class ElementInvalidException : Exception
    {
        public ElementInvalidException(string message)
            : base(message)
        {

        }
    }
}
