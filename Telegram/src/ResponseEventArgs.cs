/*
 * Event data pairing a background job with the CommandResult it produced.
 */
using System;

internal sealed class ResponseEventArgs : EventArgs
{
	public ResponseEventArgs(BackgroundJob tmpMsg, CommandResult action)
	{
		this.Session = tmpMsg;
		this.Response = action;
	}

	public readonly BackgroundJob Session;

	public readonly CommandResult Response;
}
