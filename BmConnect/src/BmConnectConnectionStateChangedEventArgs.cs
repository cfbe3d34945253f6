using System;
using TelegramNetIO;

internal sealed class BmConnectConnectionStateChangedEventArgs : EventArgs
{
    public readonly ConnectionStates ConnectionState;
    public readonly string Reason;

    public BmConnectConnectionStateChangedEventArgs(ConnectionStates state, string reason = null)
    {
        ConnectionState = state;
        Reason = reason;
    }
}
