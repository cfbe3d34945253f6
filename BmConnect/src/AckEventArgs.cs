using System;

/// <summary>
/// A request that got no reply in time.
/// </summary>
internal sealed class AckEventArgs : EventArgs
{
    public readonly DeviceDescriptor Request;

    public AckEventArgs(DeviceDescriptor request)
    {
        Request = request;
    }
}
