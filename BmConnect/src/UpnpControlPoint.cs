using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;

/// <summary>
/// Finds gateways: each refresh sends an SSDP search and reads the answers for one period.
/// </summary>
internal sealed class UpnpControlPoint
{
    private SsdpDiscovery discovery = new SsdpDiscovery();

    public event EventHandler<DeviceEventArgs> DeviceAdded;
    public event EventHandler<DeviceEventArgs> DeviceRemoved;

    public UpnpControlPoint()
    {
        discovery.AddDeviceAddedHandler((sender, e) => DeviceAdded?.Invoke(this, e));
        discovery.AddDeviceRemovedHandler((sender, e) => DeviceRemoved?.Invoke(this, e));
    }

    public static bool IsTraceEnabled()
    {
        return Trace.Listeners.Count > 0;
    }

    public static void WriteTrace(string format, object[] args)
    {
        Trace.WriteLine(string.Format(format, args));
    }

    /// <summary>
    /// Searches, then hands every answer that arrives within periodMs (or until run is cleared) to
    /// the discovery.
    /// </summary>
    public void RefreshPortMappings(int periodMs, ref bool run)
    {
        discovery.SendSearchToAll();
        DateTime end = DateTime.Now.AddMilliseconds(periodMs);
        while (run && DateTime.Now < end)
        {
            foreach (UdpClient client in discovery.GetUdpClients())
            {
                while (client.Available > 0)
                {
                    IPEndPoint remote = null;
                    byte[] message = client.Receive(ref remote);
                    discovery.HandleResponse(((IPEndPoint)client.Client.LocalEndPoint).Address, message, remote);
                }
            }
            Thread.Sleep(50);
        }
    }
}
