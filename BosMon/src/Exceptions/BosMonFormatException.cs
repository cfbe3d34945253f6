using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the format of an argument is
    /// invalid, or when a composite format string is not well formed.
    /// </summary>
    public class BosMonFormatException : BosMonArgumentException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonFormatException"/> class.
        /// </summary>
        public BosMonFormatException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonFormatException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonFormatException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonFormatException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonFormatException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
