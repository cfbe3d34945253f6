/*
 * Finds UPnP devices by multicasting a search from one UDP socket per local IPv4 address and
 * parsing the replies passed to HandleResponse. The sockets are made once in the constructor and
 * exposed through GetUdpClients, and SendSearchToAll writes the search to each and sets a renewal
 * time. A reply containing one of three discovery markers either refreshes a known device's
 * last-seen time or, after a 20-second per-address filter, starts resolution. OnDeviceResolved
 * then adds each device once and raises the added event to handlers registered through
 * AddDeviceAddedHandler.
 */
using BmConnect;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;

internal sealed class SsdpDiscovery : DiscoveryServiceBase
{
    private List<UdpClient> m_Clients;
    private EventHandler<DeviceEventArgs> m_UpnpDeviceAvailableHandler;
    private EventHandler<DeviceEventArgs> m_UpnpDeviceRemovedHandler;
    private List<UpnpDevice> m_UpnpDevices;
    private Dictionary<IPAddress, DateTime> m_IgnoreList;
    private DateTime m_ExpiryTime;
    private IPEndPoint m_IpEndPoint;

    public SsdpDiscovery() : base()
    {
        // fixed multicast udpclients for each interface
        m_Clients = CreateUdpClients();

        // empty events
        m_UpnpDeviceAvailableHandler = new EventHandler<DeviceEventArgs>(delegate (object sender, DeviceEventArgs args) { return; });
        // Starting each handler with a no-op delegate keeps it non-null, so RaiseDeviceAdded can
        // invoke it without a null check even after every added handler is removed again.
        m_UpnpDeviceRemovedHandler = new EventHandler<DeviceEventArgs>(delegate (object sender, DeviceEventArgs args) { return; });

        // upnp devices
        m_UpnpDevices = new List<UpnpDevice>();
        // Maps a sender address to the last time one of its replies was let through to resolution.
        m_IgnoreList = new Dictionary<IPAddress, DateTime>();

        // send to this event address
        m_IpEndPoint = new IPEndPoint(IPAddress.Parse(Resources.WsdMulticast), 1900);
    }

    public void AddDeviceAddedHandler(EventHandler<DeviceEventArgs> handler)
    {
        m_UpnpDeviceAvailableHandler += handler;
    }

    public void RemoveDeviceAddedHandler(EventHandler<DeviceEventArgs> handler)
    {
        m_UpnpDeviceAvailableHandler -= handler;
    }

    public void AddDeviceRemovedHandler(EventHandler<DeviceEventArgs> handler)
    {
        m_UpnpDeviceRemovedHandler += handler;
    }

    public void RemoveDeviceRemovedHandler(EventHandler<DeviceEventArgs> handler)
    {
        m_UpnpDeviceRemovedHandler -= handler;
    }

    public List<UdpClient> GetUdpClients()
    {
        return m_Clients;
    }

    /// <summary>
    /// Binds one client to port 0 (any free port) on each IPv4 unicast address; a single failed
    /// bind is skipped, and only a failure of the enumeration itself falls back to one client on
    /// all addresses, so a machine with no IPv4 address gets an empty list.
    /// </summary>
    private static List<UdpClient> CreateUdpClients()
    {
        List<UdpClient> clients = new List<UdpClient>();

        try
        {
            System.Net.NetworkInformation.NetworkInterface[] netInterfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();

            int i = 0;
            for (int n = netInterfaces.Length; i < n; i++)
            {
                System.Net.NetworkInformation.NetworkInterface networkIntfc = netInterfaces[i];

                foreach (System.Net.NetworkInformation.UnicastIPAddressInformation address in networkIntfc.GetIPProperties().UnicastAddresses)
                {
                    // only ipv4 interface
                    if (address.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        try
                        {
                            // make a udp client for each interface
                            clients.Add(new UdpClient(new IPEndPoint(address.Address, 0)));
                        }
                        catch
                        {
                            // ignore and hope for best
                        }
                    }
                }
            }
        }
        catch (Exception)
        {
            // no results create a new udp client with endpoint 0.0.0.0
            clients.Add(new UdpClient(0));
        }
        return clients;
    }

    /// <summary>
    /// Each client is tried separately, so an exception on one interface does not stop the search
    /// on the others.
    /// </summary>
    public void SendSearchToAll()
    {
        foreach (UdpClient client in GetUdpClients())
        {
            try
            {
                SendSearch(client);
            }
            catch
            {
                // ignore and hope for best
            }
        }
    }

    private void SendSearch(UdpClient client)
    {
        // Every send moves the renewal time to five minutes (300 s) ahead, so it tracks the most
        // recent search; before any send it is the default DateTime value.
        m_ExpiryTime = DateTime.Now.AddSeconds(5 * 60);
        byte[] msg = AsciiHelper.GetAsciiBytes();

        // The same datagram goes out three times; UDP gives no delivery guarantee, so repeats
        // raise the chance that one arrives.
        for (int n = 0; n < 3; n += 1)
        {
            client.Send(msg, msg.Length, m_IpEndPoint);
        }
    }

    public IPEndPoint GetMulticastEndPoint()
    {
        return m_IpEndPoint;
    }

    /// <summary>
    /// Replies are matched by case-insensitive substring search against three resource markers in a
    /// fixed order, and anything matching none is ignored without tracing.
    /// </summary>
    public void HandleResponse(IPAddress localIP, byte[] message, IPEndPoint remoteEP)
    {
        string xml = null;
        try
        {
            // convert to string
            xml = Encoding.UTF8.GetString(message);
            if (UpnpControlPoint.IsTraceEnabled())
            {
                UpnpControlPoint.WriteTrace("############# Message Following: {0}", new object[] { xml });
            }

            // check that its our message
            string format = "Message type: {0}";
            StringComparison comparison = StringComparison.OrdinalIgnoreCase;
            if (xml.IndexOf(Resources.WebServiceDiscoveryResponse, comparison) != -1)
                UpnpControlPoint.WriteTrace(format, new object[] { Resources.WebServiceDiscoveryResponse });
            else if (xml.IndexOf(Resources.WebServiceDiscoveryMessage, comparison) != -1)
                UpnpControlPoint.WriteTrace(format, new object[] { Resources.WebServiceDiscoveryMessage });
            else if (xml.IndexOf(Resources.WebServiceDiscoveryBye, comparison) != -1)
                UpnpControlPoint.WriteTrace(format, new object[] { Resources.WebServiceDiscoveryBye });
            else
                return;

            // store the host
            RequestOptions device = new RequestOptions(localIP, xml, Resources.UpnpDeviceDescription);
            // A known device only has its last-seen time updated, and the ignore list is neither
            // checked nor stamped for it.
            if (m_UpnpDevices.Contains(device))
            {
                m_UpnpDevices[m_UpnpDevices.IndexOf(device)].UpdateLastSeen(DateTime.Now);
                return;
            }

            // filter local loop back
            if (m_IgnoreList.ContainsKey(remoteEP.Address))
            {
                DateTime t = m_IgnoreList[remoteEP.Address];
                TimeSpan s = DateTime.Now - t;
                // The stamp is only written when a reply gets through: a reply at 0 s starts
                // resolution, one from the same address at 10 s is dropped, and one at 25 s starts
                // it again and restamps.
                if (s < TimeSpan.FromSeconds(20))
                {
                    return;
                }
            }

            // store ip address to ignore on next receive in case of loop back
            m_IgnoreList[remoteEP.Address] = DateTime.Now;

            UpnpControlPoint.WriteTrace("############ Online Device with Id = {0} ################", new object[] { device.GetId() });
            // OnDeviceResolved is handed in as the callback that receives the resolved device.
            device.Resolve(new DeviceAddedHandler(OnDeviceResolved));
        }
        catch (Exception e)
        {
            // Any failure while decoding or handling is written to the trace output with the raw
            // message text and is not rethrown to the caller.
            Trace.WriteLine("############# Exception ################");
            Trace.WriteLine("Exception in message:");
            Trace.WriteLine(e.Message);
            Trace.WriteLine("Message:");
            Trace.WriteLine(xml);
        }
    }

    /// <summary>
    /// Lets callers decide when to search again: the time set by the most recent SendSearch.
    /// </summary>
    public DateTime GetRenewalTime()
    {
        return m_ExpiryTime;
    }

    /// <summary>
    /// The duplicate check and the add happen under one lock so the same device cannot be added
    /// twice; the event is raised after the lock is released.
    /// </summary>
    private void OnDeviceResolved(UpnpDevice device)
    {
        lock (m_UpnpDevices)
        {
            if (m_UpnpDevices.Contains(device))
            {
                return;
            }
            m_UpnpDevices.Add(device);
        }
        RaiseDeviceAdded(new DeviceEventArgs(device));
    }

    private void RaiseDeviceAdded(DeviceEventArgs args)
    {
        // Runs the no-op delegate plus every registered handler, in the order they were added.
        m_UpnpDeviceAvailableHandler(this, args);
    }
}
