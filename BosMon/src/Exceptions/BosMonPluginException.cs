using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// An exception thrown by optional plugin module.
    /// </summary>
    public class BosMonPluginException : BosMonException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonPluginException"/> class.
        /// </summary>
        public BosMonPluginException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonPluginException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonPluginException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonPluginException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonPluginException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
