/*
 * Event data carrying a single message string, fixed at construction.
 */
using System;

internal sealed class MessageEventArgs : EventArgs
{
    public readonly string Message;

    public MessageEventArgs(string message)
    {
        Message = message;
    }
}
