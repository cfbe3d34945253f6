using System;
using BosMon.Log;

namespace BosMon.Exceptions
{
    /// <summary>
    /// The exception that is thrown when a BosMon exception
    /// occurs in user application.
    /// </summary>
    public class BosMonException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonException"/> class.
        /// </summary>
        public BosMonException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonException(string message)
          : base(message)
        {
            LogCreated();
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonException(string message, Exception inner)
          : base(message, inner)
        {
            LogCreated();
        }

        /// <summary>
        /// Logs at Debug level when the exception is created, not when it is thrown, so an instance
        /// that is never thrown is logged too. Only the message constructors log; the parameterless
        /// one does not, and neither do derived types built with no arguments.
        /// </summary>
        private void LogCreated()
        {
            // Appends the inner exception's type and message, if any, in parentheses.
            string msg = InnerException == null
              ? Message
              : (Message + " (" + InnerException.GetType().Name + ": " +
                InnerException.Message + ")");
            // GetType() yields the most derived type even inside the base constructor, so the
            // entry names the concrete type, for example BosMonIOException.
            BosMonLog.WriteLine(LogSeverity.Debug, "Exception", GetType().Name, msg);
        }
    }
}
