/*
 * Message-only exception that derives directly from Exception, so catching ElementInvalidException
 * does not catch it.
 */
using System;

namespace MelleVex.Data.Exceptions
{
    public class IMMLElementInvalidException : Exception
    {
        public IMMLElementInvalidException(string message) : base (message)
        {
        }
    }
}
