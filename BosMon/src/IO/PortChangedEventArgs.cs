using System;

namespace BosMon.IO
{
    /// <summary>
    /// State change of a BosMonAutoReconnectSerialPort; Message holds the error text of a failure, else "".
    /// </summary>
    public class PortChangedEventArgs : EventArgs
    {
        public enum ConnectionStates
        {
            Connecting,
            Connected,
            Reconnecting,
            Failed,
            Disconnected
        }

        public ConnectionStates ConnectionState { get; private set; }

        public string Message { get; private set; }

        public PortChangedEventArgs(ConnectionStates connectionState, string message)
        {
            ConnectionState = connectionState;
            Message = message ?? "";
        }
    }
}
