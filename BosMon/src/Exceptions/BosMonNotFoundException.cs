using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// The exception that is thrown when some object is not found.
    /// </summary>
    public class BosMonNotFoundException : BosMonInternalException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonNotFoundException"/> class.
        /// </summary>
        public BosMonNotFoundException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonNotFoundException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonNotFoundException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonNotFoundException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of
        /// the current exception.</param>
        public BosMonNotFoundException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
