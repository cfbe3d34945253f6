using System;

namespace BosMon.Exceptions
{
    /// <summary>
    /// An exception thrown by hardware abstraction layer.
    /// </summary>
    public class BosMonDeviceException : BosMonException
    {
        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonDeviceException"/> class.
        /// </summary>
        public BosMonDeviceException()
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonDeviceException"/> class with a specified
        /// error message.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public BosMonDeviceException(string message)
                : base(message)
        { }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="BosMonDeviceException"/> class with a specified
        /// error message and a reference to the inner exception that
        /// is the cause of this exception.
        /// </summary>
        /// <param name="message">The error message that explains
        /// the reason for the exception.</param>
        /// <param name="inner">The exception that is the cause of the current exception.
        /// </param>
        public BosMonDeviceException(string message, Exception inner)
                     : base(message, inner)
        { }
    }
}
