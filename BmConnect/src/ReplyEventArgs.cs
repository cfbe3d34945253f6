using System;

/// <summary>
/// Reply received for a request.
/// </summary>
internal sealed class ReplyEventArgs : EventArgs
{
    /// <summary>
    /// Request that was sent.
    /// </summary>
    public readonly DeviceDescriptor Request;

    /// <summary>
    /// Reply to the request.
    /// </summary>
    public readonly Command Reply;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="request"></param>
    /// <param name="reply"></param>
    public ReplyEventArgs(DeviceDescriptor request, Command reply)
    {
        // Both values are stored as given; either may be null.
        Request = request;
        Reply = reply;
    }
}
