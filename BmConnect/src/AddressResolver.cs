/*
 * Keeps a set of TCP port mappings open on a UPnP device found by a UpnpControlPoint, and shows
 * each mapping as a monitored source in the BosMon host. Callers and the sources' start and stop
 * events only push MappingSource objects onto lock-free add and remove queues and signal m_Wait. A
 * single background thread started by Start drains those queues and is the only code here that
 * calls the device. Device added and removed events keep m_UPnPDevices current under its lock, and
 * only its first entry is ever used. Mappings queued before Start wait until the worker runs, and
 * Stop clears the run flag, wakes the worker and joins it before dropping the control point.
 */
using BmConnect;
using BosMon;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Utils;
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;

internal sealed class AddressResolver : IBmConnectUPnPHandler
{
    private Thread m_RefreshThread;
    private UpnpControlPoint m_NAT;
    private bool m_Run;
    private List<UpnpDevice> m_UPnPDevices = new List<UpnpDevice>();
    private List<MappingSource> m_Mappings = new List<MappingSource>();
    /// <summary>
    /// Pending add requests, filled by AddTcpMapping and source start events and drained only by
    /// the worker thread; failed adds are put back here for a later pass.
    /// </summary>
    private LockFreeQueue<MappingSource> m_HostAddQueue = new LockFreeQueue<MappingSource>();
    private LockFreeQueue<MappingSource> m_HostRemoveQueue = new LockFreeQueue<MappingSource>();
    /// <summary>
    /// Wakes the worker early; each Set lets one WaitOne return at once instead of waiting the full
    /// timeout.
    /// </summary>
    private AutoResetEvent m_Wait = new AutoResetEvent(false);
    private int m_RefreshPeriodMS = 3000;
    private int m_RefreshTimeoutMS = 50000;

    /// <summary>
    /// Both values replace the field defaults: refreshTimeoutMS is the longest the worker sleeps
    /// between passes, and refreshPeriodMS is passed on to RefreshPortMappings.
    /// </summary>
    public AddressResolver(int refreshPeriodMS, int refreshTimeoutMS)
    {
        m_RefreshPeriodMS = refreshPeriodMS;
        m_RefreshTimeoutMS = refreshTimeoutMS;
    }

    /// <summary>
    /// True from Start until Stop has joined the worker and cleared the thread field.
    /// </summary>
    public bool IsRunning
    {
        get
        {
            return m_RefreshThread != null;
        }
    }

    /// <summary>
    /// Worker loop: each pass waits for a signal or the timeout, refreshes the control point's
    /// mappings when needed, picks the current device, then handles all removals before adds.
    /// </summary>
    private void RefreshMappings()
    {
        try
        {
            bool refresh;
            int period, timeout;
            refresh = true;
            period = m_RefreshPeriodMS;
            timeout = m_RefreshTimeoutMS;

            UpnpDevice host = null;
            MappingSource mapping = null;

            // Pre-signals the event so the first WaitOne returns at once and the first pass runs
            // without waiting for the timeout.
            m_Wait.Set();

            while (m_Run)
            {
                // A timeout with nothing signalled forces a refresh, so mappings are renewed at
                // least once per refreshTimeoutMS even when idle.
                if (!m_Wait.WaitOne(timeout, true))
                {
                    refresh = true;
                }
                if (refresh)
                {
                    try
                    {
                        // m_Run is passed by reference, so the callee works on the field itself,
                        // including the false that Stop writes.
                        m_NAT.RefreshPortMappings(period, ref m_Run);
                        refresh = false;
                    }
                    catch (Exception e)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, Resources.IC2013PluginName, Resources.MessageSourceId, "RefreshPortMappings exception: " + e.Message + " StackTrace: " + e.StackTrace);
                    }
                }

                // Takes the first device under the lock and uses that snapshot for the whole pass;
                // with no device, the next pass also refreshes.
                lock (m_UPnPDevices)
                {
                    if (m_UPnPDevices.Count == 0)
                    {
                        host = null;
                        refresh = true;
                    }
                    else
                    {
                        host = m_UPnPDevices[0];
                    }
                }

                // Removals are drained completely; the source is marked Disconnected before the
                // device call, so it shows disconnected even when there is no device or the delete
                // throws.
                while (m_HostRemoveQueue.Dequeue(out mapping))
                {
                    try
                    {
                        mapping.SourceState = SourceState.Disconnected;
                        if (host != null)
                        {
                            host.DeletePortMapping(mapping.GetMapping());
                        }
                        BosMonClasses.Host.AddMessage(MessageType.Trace, "Port mapping " + mapping.GetMapping().GetSlot().ToString() + " removed.");
                    }
                    catch (Exception e)
                    {
                        BosMonClasses.Host.AddMessage(MessageType.Trace, "Port mapping " + mapping.GetMapping().GetSlot().ToString() + " could not be removed, exception: " + e.Message);
                        BosMonLog.WriteLine(LogSeverity.Error, Resources.IC2013PluginName, Resources.MessageSourceId, "Port mapping failed: Exception: " + e.Message + " StackTrace: " + e.StackTrace);
                        refresh = true;
                    }
                }
                // The count is read first so mappings put back during this pass are not dequeued
                // again in the same pass; with 3 queued and the first failing, 3 dequeues run and
                // the failed one waits for the next wake.
                int numItems = m_HostAddQueue.Count;
                while (numItems-- > 0 && m_HostAddQueue.Dequeue(out mapping))
                {
                    // Start requests for a mapping that is already Loggedin or no longer active are dropped.
                    if (mapping.SourceState != SourceState.Loggedin && mapping.GetActive())
                    {
                        mapping.SourceState = SourceState.Connecting;
                        if (host != null)
                        {
                            try
                            {
                                host.AddPortMapping(mapping.GetMapping());
                                mapping.SourceState = SourceState.Loggedin;
                                BosMonClasses.Host.AddMessage(MessageType.Trace, "Port mapping " + mapping.GetMapping().GetSlot().ToString() + " added.");
                            }
                            catch (Exception e)
                            {
                                BosMonClasses.Host.AddMessage(MessageType.Trace, "Port mapping " + mapping.GetMapping().GetSlot().ToString() + " could not be added, exception: " + e.Message);
                                BosMonLog.WriteLine(LogSeverity.Error, Resources.IC2013PluginName, Resources.MessageSourceId, "Port mapping failed: Exception: " + e.Message + " StackTrace: " + e.StackTrace);
                                // A failed add is retried on a later pass, and the forced refresh
                                // runs first.
                                m_HostAddQueue.Enqueue(mapping);
                                refresh = true;
                            }
                        }
                        else
                        {
                            BosMonClasses.Host.AddMessage(MessageType.Trace, "Port mapping " + mapping.GetMapping().GetSlot().ToString() + " could not be added, no device present.");
                            m_HostAddQueue.Enqueue(mapping);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception escaping the loop is logged here and the worker thread then ends.
            BosMonLog.WriteLine(LogSeverity.Error, Resources.IC2013PluginName, Resources.MessageSourceId, "Topc RefreshMappings() exception: " + e.Message + " StackTrace: " + e.StackTrace);
        }
    }

    /// <summary>
    /// Raised by the control point; the lock keeps removal apart from the worker's and
    /// GetExternalIP's reads of the list.
    /// </summary>
    private void OnDeviceRemoved(object sender, DeviceEventArgs e)
    {
        UpnpDevice device = e.GetDevice();
        lock (m_UPnPDevices)
        {
            m_UPnPDevices.Remove(device);
        }
    }

    /// <summary>
    /// New devices go to the end of the list, so the first device found stays the one used while it
    /// remains present.
    /// </summary>
    private void OnDeviceAdded(object sender, DeviceEventArgs e)
    {
        UpnpDevice device = e.GetDevice();
        BosMonLog.WriteLine(LogSeverity.Verbose, Resources.IC2013PluginName, Resources.MessageSourceId, "Device added " + device.ToString() + ".");
        lock (m_UPnPDevices)
        {
            m_UPnPDevices.Add(device);
        }
    }

    public bool IsAvailable()
    {
        lock (m_UPnPDevices)
        {
            return m_UPnPDevices.Count > 0;
        }
    }

    /// <summary>
    /// Asks the first known device for its external address; returns null when no device has been
    /// found.
    /// </summary>
    public IPAddress GetExternalIP()
    {
        lock (m_UPnPDevices)
        {
            if (m_UPnPDevices.Count > 0)
            {
                return m_UPnPDevices[0].GetExternalIP();
            }
        }
        return null;
    }

    /// <summary>
    /// Does nothing when a worker already exists, so repeated calls create no second control point
    /// or thread.
    /// </summary>
    public void Start()
    {
        if (m_RefreshThread == null)
        {
            m_NAT = new UpnpControlPoint();
            m_NAT.DeviceAdded += OnDeviceAdded;
            m_NAT.DeviceRemoved += OnDeviceRemoved;
            m_Run = true;
            m_RefreshThread = new Thread(RefreshMappings);
            m_RefreshThread.IsBackground = true;
            m_RefreshThread.Start();
        }
    }

    /// <summary>
    /// The run flag is cleared and the event set before Join, so the worker leaves its wait at once
    /// and exits the loop instead of sleeping up to the full timeout.
    /// </summary>
    public void Stop()
    {
        if (m_RefreshThread != null)
        {
            m_Run = false;
            m_Wait.Set();
            m_RefreshThread.Join();
            m_RefreshThread = null;
            m_NAT.DeviceAdded -= OnDeviceAdded;
            m_NAT.DeviceRemoved -= OnDeviceRemoved;
            m_NAT = null;
        }
    }

    /// <summary>
    /// Returns null, not an empty array, when there are no mappings; otherwise the GetSlot values
    /// in the order the mappings were added.
    /// </summary>
    public int[] GetMappings()
    {
        if (m_Mappings.Count == 0)
        {
            return null;
        }

        int[] portMappings = new int[m_Mappings.Count];
        for (int i = 0; i < m_Mappings.Count; i++)
        {
            portMappings[i] = m_Mappings[i].GetMapping().GetSlot();
        }
        return portMappings;
    }

    /// <summary>
    /// The source is registered with the host and marked active before it is queued, because the
    /// worker drops add requests for inactive sources.
    /// </summary>
    public void AddTcpMapping(int externalPort, int internalPort, IPAddress localIp, string description)
    {
        SessionToken portMap = new SessionToken(SessionOwner.Tcp, internalPort, externalPort, 0);
        portMap.SetToken(description);

        MappingSource mapping = new MappingSource(portMap, this);
        mapping.OnStartRequested += MappingSource_OnStart;
        mapping.OnStopRequested += MappingSource_OnStop;

        BosMonClasses.Host.GetMonitoredSources().Sources.Add(mapping);
        mapping.SetActive(true);
        m_HostAddQueue.Enqueue(mapping);
        m_Mappings.Add(mapping);
        m_Wait.Set();
    }

    private void MappingSource_OnStop(object sender, EventArgs e)
    {
        m_HostRemoveQueue.Enqueue((MappingSource)sender);
        m_Wait.Set();
    }

    private void MappingSource_OnStart(object sender, EventArgs e)
    {
        m_HostAddQueue.Enqueue((MappingSource)sender);
        m_Wait.Set();
    }

    /// <summary>
    /// Only the first mapping whose GetSlot equals externalPort is handled; unhooking the events
    /// stops the source from re-queueing itself, and SetActive(false) makes the worker drop any add
    /// still queued for it.
    /// </summary>
    public void RemoveTcpMapping(int externalPort)
    {
        foreach (MappingSource map in m_Mappings)
        {
            if (map.GetMapping().GetSlot() == externalPort)
            {
                map.OnStartRequested -= MappingSource_OnStart;
                map.OnStopRequested -= MappingSource_OnStop;
                map.SetActive(false);
                m_HostRemoveQueue.Enqueue(map);
                // Returning right after Remove ends the foreach before the modified list is
                // enumerated again.
                m_Mappings.Remove(map);
                return;
            }
        }
    }

    /// <summary>
    /// Wraps one SessionToken as a host-visible source whose state the worker moves through
    /// Disconnected, Connecting and Loggedin; its id and display name both come from the token's
    /// GetToken value.
    /// </summary>
    private sealed class MappingSource : MonitoredSource
    {
        private SessionToken m_Mapping;
        private bool m_Active;
        private bool m_Paused;

        public MappingSource(SessionToken mapping, AddressResolver resolver)
            : base(
            Misc.CreateUID(mapping.GetToken()),
            mapping.GetToken(),
            Resources.UpnpMappingSourceName,
            SourceState.Disconnected,
            true)
        {
            m_Mapping = mapping;
        }

        public SessionToken GetMapping()
        {
            return m_Mapping;
        }

        public bool GetActive()
        {
            return m_Active;
        }

        public void SetActive(bool active)
        {
            m_Active = active;
        }

        public bool GetPaused()
        {
            return m_Paused;
        }

        public void SetPaused(bool paused)
        {
            m_Paused = paused;
        }
    }
}
