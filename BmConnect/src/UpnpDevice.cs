using System;
using System.Net;

/// <summary>
/// A discovered Internet gateway device.
/// </summary>
internal abstract class UpnpDevice
{
    public abstract void UpdateLastSeen(DateTime time);

    public abstract IPAddress GetExternalIP();

    public abstract void AddPortMapping(SessionToken mapping);

    public abstract void DeletePortMapping(SessionToken mapping);
}

internal delegate void DeviceAddedHandler(UpnpDevice device);
