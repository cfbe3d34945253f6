/*
 * Immutable event payload pairing a response with its account and a UTC timestamp; all fields are
 * readonly and set once.
 */
using Microsoft.Win32;
using System;

using ResponseManager;
using BosMon;
using System.IO.Ports;
using System.Net.Sockets;

namespace ResponseManager
{
    public class ResponseEventArgs : EventArgs
    {
        public readonly long UtcTimestamp;
        public readonly IResponse Response;
        public readonly IResponseAccount Account;

        /// <summary>
        /// Arguments come in the order timestamp, account, response, which differs from the field
        /// order.
        /// </summary>
        public ResponseEventArgs(long utcTimestamp, IResponseAccount responseAccount, IResponse response)
        {
            UtcTimestamp = utcTimestamp;
            Response = response;
            Account = responseAccount;
        }
    }
}
