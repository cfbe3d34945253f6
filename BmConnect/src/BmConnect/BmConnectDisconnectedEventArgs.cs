/*
 * Carries why a connection ended and any related exception to event handlers, with both fields set
 * once by the constructor.
 */
using System;

namespace BmConnect
{
    public class BmConnectDisconnectedEventArgs : EventArgs
    {
        public readonly DisconnectReason Reason;

        public readonly Exception Exception;


        public BmConnectDisconnectedEventArgs(DisconnectReason reason, Exception exception)
        {
            Reason = reason;
            Exception = exception;
        }


        /// <summary>
        /// Nested inside the event args, so code outside refers to it as
        /// BmConnectDisconnectedEventArgs.DisconnectReason.
        /// </summary>
        public enum DisconnectReason
        {
            Error,
            Closed,
            Timeout,
            Requested
        }
    }
}
