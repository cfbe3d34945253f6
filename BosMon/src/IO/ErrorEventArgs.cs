using System;
using System.Net.Sockets;

namespace BosMon.IO
{
    /// <summary>
    /// Event that indicates that an error occured
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The type of error
        /// </summary>
        public SocketError Error { get; private set; }

        /// <summary>
        /// Creates a new ErrorEventargs instance
        /// </summary>
        public ErrorEventArgs(SocketError error)
        {
            // The socket error code describing why the operation failed.
            Error = error;
        }
    }
}
