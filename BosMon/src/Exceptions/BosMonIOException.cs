using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// An I/O exception has occurred.
    /// </summary>
    public class BosMonIOException : BosMonException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonIOException"/> class.
        /// </summary>
        public BosMonIOException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonIOException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonIOException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonIOException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonIOException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
