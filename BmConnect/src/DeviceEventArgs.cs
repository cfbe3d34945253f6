/*
 * Event data holding one UpnpDevice for device added and removed handlers.
 */
using System;

internal sealed class DeviceEventArgs : EventArgs
{
    private UpnpDevice m_Device;

    public DeviceEventArgs(UpnpDevice device)
    {
        m_Device = device;
    }

    public UpnpDevice GetDevice()
    {
        return m_Device;
    }
}
