/*
 * Carries a ContentLoadException as event data, set by the constructor and replaceable through its
 * property.
 */
using System;

namespace MelleVex.Common
{
    public class ContentLoadFailureArgs : EventArgs
    {
        public MelleVex.Data.Exceptions.ContentLoadException Exception { get; set; }

        public ContentLoadFailureArgs(MelleVex.Data.Exceptions.ContentLoadException e)
        {
            Exception = e;
        }
    }
}
