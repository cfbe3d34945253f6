/*
 * Event data carrying a connection's new TcpConnectionStates value, set once in the constructor
 * and read-only afterwards.
 */
using System;


namespace BosMon.IO
{

    public class ConnectionChangedEventArgs : EventArgs
    {
        public TcpConnectionStates ConnectionState { get; private set;} 

        public ConnectionChangedEventArgs(TcpConnectionStates connectionState)
            : base()
        {
            this.ConnectionState = connectionState;
        }
    }
}
