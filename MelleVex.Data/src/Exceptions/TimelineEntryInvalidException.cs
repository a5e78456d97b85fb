using System;

namespace MelleVex.Data.Exceptions
{
    /// <summary>
    /// Raised when an entry cannot be placed on a timeline.
    /// </summary>
    public class TimelineEntryInvalidException : Exception
    {
        public TimelineEntryInvalidException()
            : base("The timeline entry is invalid.")
        {

        }
    }
}
