/*
 * Event data for a server starting or stopping, carrying the new state, the server name, and its
 * listen address and port, all fixed at construction.
 */
using HttpServer.Extensions;
using System;
using System.Collections.Concurrent;

namespace HttpServer {
    public class HttpServerStatusChangedEventArgs : EventArgs
    {
        public readonly STATE State;
        public readonly string ServerName;
        public readonly string ListenAddress;
        public readonly int ListenPort;

        public HttpServerStatusChangedEventArgs(STATE state, string serverName, string listenAddress, int listenPort)
        {
            State = state;
            ServerName = serverName;
            ListenAddress = listenAddress;
            ListenPort = listenPort;
        }

        public enum STATE
        { 
            Started,
            Stopped,
            /// <summary>
            /// Alias of Started with the same value, so only two distinct states exist.
            /// </summary>
            STARTED = Started
        }
    }
}
