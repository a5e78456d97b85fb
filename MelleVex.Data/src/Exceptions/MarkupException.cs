using System;

namespace MelleVex.Data.Exceptions
{
    /// <summary>
    /// Represents an exception encountered during XML marking.
    /// </summary>
    public class MarkupException : Exception
    {
        /// <summary>
        /// Gets the line number of the exception.
        /// </summary>
        public int LineNumber { get; private set; }

        /// <summary>
        /// Gets or sets the line position of the exception.
        /// </summary>
        public int LinePosition { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MelleVex.Data.Exceptions.MarkupException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        public MarkupException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MelleVex.Data.Exceptions.MarkupException"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="line">The error line.</param>
        /// <param name="position">The error position.</param>
        public MarkupException(string message, int line, int position)
            : this(message)
        {
            // LineNumber can only be set here. The message-only constructor leaves it and
            // LinePosition at zero, and LinePosition can still be changed afterwards.
            LineNumber = line;
            LinePosition = position;
        }
    }
}
