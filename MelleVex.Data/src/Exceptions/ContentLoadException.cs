/*
 * Exception whose message names the content that failed to load and the error given.
 */
#region Using Directives

using System;

#endregion

namespace MelleVex.Data.Exceptions
{
    public class ContentLoadException : Exception
    {
        #region Construction

        public ContentLoadException(String error, String contentName)
            : base("Failed to load: " + contentName + ", with error: " + error)
        {
        }
        #endregion
    }
}
