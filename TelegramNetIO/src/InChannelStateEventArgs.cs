/*
 * Event data that carries an inbound channel state and an optional detail text; the one-argument
 * constructor leaves detail null.
 */
using System;
using TelegramNetIO.InChannel;

internal sealed class InChannelStateEventArgs : EventArgs
{
    public readonly string detail;

    public readonly InChannelState state;

    public InChannelStateEventArgs(InChannelState state)
    {
        this.state = state;
        detail = null;
    }

    public InChannelStateEventArgs(InChannelState state, string detail)
    {
        this.state = state;
        this.detail = detail;
    }
}
