/*
 * Exception type with no message or data of its own.
 */
#region Using Directives

using System;

#endregion

namespace MelleVex.Data.Exceptions
{
    public class ControllerInvalidException : Exception
    {
        public ControllerInvalidException()
        {
        }
    }
}
