/*
 * Event payloads for a device connection: one carries received bytes as an offset and length
 * within a buffer, the other just names the connection.
 */
#region Using Directives

using System;
using BosMon.Utils;
#endregion

internal sealed class DataReceivedEventArgs : EventArgs
{
    public readonly DeviceConnection Source;
    /// <summary>
    /// Only the Length bytes starting at Offset are the received data; the array may be larger.
    /// </summary>
    public readonly byte[] Data;
    public readonly int Offset;
    public readonly int Length;

    public DataReceivedEventArgs(DeviceConnection source, byte[] data, int offset, int length)
    {
        this.Source = source;
        this.Data = data;
        this.Offset = offset;
        this.Length = length;
    }
}

internal sealed class ConnectionEventArgs : EventArgs
{
    public readonly DeviceConnection Connection;

    public ConnectionEventArgs(DeviceConnection connection)
    {
        this.Connection = connection;
    }
}
