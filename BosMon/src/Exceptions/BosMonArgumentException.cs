using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// The exception that is thrown when an invalid argument was passed.
    /// </summary>
    public class BosMonArgumentException : BosMonInternalException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonArgumentException"/> class.
        /// </summary>
        public BosMonArgumentException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonArgumentException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonArgumentException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonArgumentException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonArgumentException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
