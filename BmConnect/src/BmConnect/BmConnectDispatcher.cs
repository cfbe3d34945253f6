/*
 * Resolves each configured host name asynchronously and, once a usable IPv4 address is found,
 * creates and connects a connector for that host. Each remote client a connector announces is
 * bridged to a new local TCP connection to loopback port 8080, and data is relayed in both
 * directions between the connector and that local handler. A ten-second tick retries lookups that
 * failed with a socket error and reconnects idle disconnected connectors. The connector, handler
 * and unresolved lists are shared between callback threads and are guarded by locking each list
 * object itself. The dispatcher registers itself as a monitored source when built and reports OK
 * while any connector is connected.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Net.Sockets;
using BosMon.Utils;
using BosMon.Log;

namespace BmConnect
{
	internal class  BmConnectDispatcher : BosMon.Data.IMonitoredSource, IDisposable
	{
		/// <summary>
		/// Credentials and client host name are copied into each connector when it is created, so
		/// changing them later affects only connectors created afterwards.
		/// </summary>
		private string				m_username;
		private string				m_password;
		private string				m_clientHostname;
		private bool				m_isStarted;
		private bool				m_isDisposed = false;
		/// <summary>
		/// Connectors created for resolved hosts; emptied by Stop.
		/// </summary>
		private List<BmConnectConnector>	m_connectors = new List<BmConnectConnector>();
		/// <summary>
		/// Local handlers whose connection to loopback port 8080 succeeded, looked up by
		/// TryGetBmConnectClient.
		/// </summary>
		private List<BmConnectRemoteClientHandler> m_virtualClients = new List<BmConnectRemoteClientHandler>();
		private BmConnectPluginHelper		m_helper;
		/// <summary>
		/// Configured host name and port pairs; a name listed twice gets two connectors.
		/// </summary>
		private List<System.Tuple<string,int>> m_hosts = new List<System.Tuple<string,int>>();
		/// <summary>
		/// Hosts whose lookup threw a SocketException, waiting for the next tick to be tried again.
		/// </summary>
		private List<System.Tuple<string,int>> m_unresolved = new List<System.Tuple<string,int>>();

		#region members
		public string UserName { get { return m_username; } set { m_username = value; } }
		public string Password { set { m_password = value; } }
		public string ClientHostname { get { return m_clientHostname; } set { m_clientHostname = value; } }
		public bool IsStarted { get { return m_isStarted; } }
		/// <summary>
		/// Returns a copy taken under the lock, so callers can iterate it while callbacks add to or
		/// clear the list.
		/// </summary>
		public BmConnectConnector[] GetConnectors()
		{
			lock( m_connectors )
			{
				return m_connectors.ToArray();
			}
		}

		#endregion

		#region construction - destruction
		/// <summary>
		/// Only stores the hosts and registers with the host application; nothing is resolved or
		/// connected until Start.
		/// </summary>
		public BmConnectDispatcher(System.Tuple<string,int>[] hosts)
		{
			m_hosts.AddRange(hosts);
 
			m_helper = BmConnectPlugin.GetInstance().Helper;

			RegisterMonitoredSource();
		}

		~BmConnectDispatcher()
		{
			Dispose();
		}
		#endregion

		#region public methods
		public void Start()
		{	
			if(!m_isStarted)
			{
				m_isStarted = true;
				BmConnectPlugin.GetInstance().Helper.BackgroundWorker.TenSecondTick += new EventHandler<EventArgs>(OnTenSecondTick);
				lock(m_unresolved)
				{
					// Drops retries left over from an earlier run before new lookups are queued.
					m_unresolved.Clear();
				}
				foreach(var host in m_hosts)
				{
					// Each lookup completes in OnResolve on a pool thread, so Start returns before
					// any connector exists.
					Dns.BeginGetHostEntry(host.Item1, OnResolve,host);	
				}
			}
		}

		public void Stop()
		{
			if(m_isStarted)
			{
				m_isStarted = false;
				// A new delegate for the same target and method compares equal, so this removes
				// the handler added in Start.
				BmConnectPlugin.GetInstance().Helper.BackgroundWorker.TenSecondTick -= new EventHandler<EventArgs>(OnTenSecondTick);
				// m_connectors is cleared under its lock. Connectors are disconnected, but
				// their event handlers are not detached.
				lock(m_connectors)
				{
					foreach(var connector in m_connectors)
					{
						connector.Disconnect();
					}
					m_connectors.Clear();
				}
			}
		}
		/// <summary>
		/// Finds the first bridged handler whose local socket port equals port and returns its
		/// remote client's address; remoteIP stays null and the result is false when none match.
		/// </summary>
		public bool TryGetBmConnectClient(int port, out IPAddress remoteIP)
		{
			remoteIP = null;
			lock(m_virtualClients)
			{
				foreach(var client in m_virtualClients)
				{
					if(client.LocalEndPoint.Port == port)
					{
						remoteIP = client.Client.IPAddress;
						return true;
					}
				}
				return false;
			}
		}

		private void OnTenSecondTick(object sender, EventArgs e)
		{
			try
			{
				// A host whose name lookup failed is looked up again on the next tick.
				System.Tuple<string,int>[] unresolved;
				lock(m_unresolved)
				{
					// Copying then clearing under the lock lets OnResolve re-add failing hosts
					// while the lookups started here run.
					unresolved = m_unresolved.ToArray();
					m_unresolved.Clear();
				}
				foreach(var host in unresolved)
				{
					ResolveThenConnect(host);
				}
				lock(m_connectors)
				{
					foreach(var connector in m_connectors)
					{
						// A connector that has never received anything (LastReceived is 0) is not
						// restarted here.
						if(connector.ConnectionState == BmConnectConnector.BmConnectConnectorState.Disconnected && connector.LastReceived != 0)
						{
							// DateTime ticks are 100 ns, so 600000000 ticks is 60 seconds: a
							// connector is reconnected only once a full minute has passed since it
							// last received data.
							if(connector.LastReceived + 600000000L < DateTime.Now.Ticks)
							{
								connector.Connect();
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				BosMon.Log.BosMonLog.WriteLine(LogSeverity.Error, "BmConnect", "Dispatcher", "Could not restart connector " + ex.Message  + ": "+ex.StackTrace);
			}

		}
		#endregion
		#region overrideable stuff

		/// <summary>
		/// Only the first IPv4 address in the result is checked: if it is loopback the host is
		/// skipped even when other IPv4 addresses follow.
		/// </summary>
		private void OnResolve(IAsyncResult ar)
		{
			try
			{
				var val = (System.Tuple<string, int>)ar.AsyncState;
				var ent = Dns.EndGetHostEntry(ar);

				foreach(var adr in ent.AddressList)
				{
					if(adr.AddressFamily == AddressFamily.InterNetwork)
					{
						if(IPAddress.Loopback.Equals(adr))
						{
							BosMon.Log.BosMonLog.WriteLine(LogSeverity.Debug, "BmConnect", "Dispatcher", "Host "+val.Item1+" Resolved to localhost, ignorig");
							return;
						}
						// A host resolved after Stop gets no connector.
						lock(m_connectors)
						{
							if(m_isStarted)
							{
								var connector = AddBmConnectHost(val.Item1, val.Item2);
								connector.Connect();
							}
						}
						return;
					}
				}
				BosMon.Log.BosMonLog.WriteLine(LogSeverity.Debug, "BmConnect", "Dispatcher", "Host " + val.Item1 + " Not resolved to any IPv4 address, ignorig");
			}
			catch(Exception ex)
			{
				BosMon.Log.BosMonLog.WriteLine(LogSeverity.Debug, "BmConnect", "Dispatcher", "Error "+ex.Message +" while resolving: " + ex.StackTrace);
				// Only socket errors are queued for retry; any other failure, or a name with no
				// IPv4 address, is logged and not tried again.
				if(ex is SocketException)
				{
					lock(m_unresolved)
					{
						m_unresolved.Add((System.Tuple<string, int>)ar.AsyncState);
					}
				}
			}
		}
		private void ResolveThenConnect(System.Tuple<string, int> tuple)
		{
			Dns.BeginGetHostEntry(tuple.Item1, OnResolve, tuple);
		}

		#endregion
		#region internal methods
		private void RegisterMonitoredSource()
		{
			m_helper.Host.GetMonitoredSources().Add(this);
		}

		private void UnregisterMonitoredSource()
		{
			m_helper.Host.GetMonitoredSources().Remove(this);
		}

		/// <summary>
		/// Wires all six event handlers before the connector is published in the list. OnResolve
		/// already holds the m_connectors lock here; the monitor is reentrant, so locking again
		/// does not block.
		/// </summary>
		private BmConnectConnector AddBmConnectHost(string hostname, int port)
		{
		    var connector = new BmConnectConnector( hostname, port, m_username, m_password, m_clientHostname,  0);

			connector.NewClient += new EventHandler<BmConnectNewClientEventArgs>(connector_NewClient);

			connector.NewData += new EventHandler<BmConnectDataEventArgs>(connector_NewData);

			connector.DeleteClient += new EventHandler<BmConnectNewClientEventArgs>(connector_DeleteClient);

			connector.Connected += new EventHandler<EventArgs>(connector_Connected);

			connector.Disconnected += new EventHandler<BmConnectDisconnectedEventArgs>(connector_Disconnected);

            connector.Connecting += new EventHandler<EventArgs>(connector_Connecting);

			lock( m_connectors )
			{
			    m_connectors.Add(connector);
			}

			return connector;
		}

		/// <summary>
		/// Detaches the same six handlers AddBmConnectHost attached; it neither disconnects the
		/// connector nor removes it from m_connectors.
		/// </summary>
		private void DelBmConnectHost(BmConnectConnector connector)
		{

			connector.NewClient -= new EventHandler<BmConnectNewClientEventArgs>(connector_NewClient);
			connector.NewData -= new EventHandler<BmConnectDataEventArgs>(connector_NewData);
			connector.DeleteClient -= new EventHandler<BmConnectNewClientEventArgs>(connector_DeleteClient);
			connector.Connected -= new EventHandler<EventArgs>(connector_Connected);
			connector.Disconnected -= new EventHandler<BmConnectDisconnectedEventArgs>(connector_Disconnected);
            connector.Connecting -= new EventHandler<EventArgs>(connector_Connecting);
		}

        private void connector_Connecting(object sender, EventArgs e)
        {
            var connector = (BmConnectConnector)sender;
            m_helper.Host.ProtocolMessage("BmConnect Verbindung mit Host \"" + connector.Hostname + "\" gestartet");
        }

		private void connector_Disconnected(object sender, BmConnectDisconnectedEventArgs e)
		{
			var connector = (BmConnectConnector)sender;
			if(e.Exception!= null)
			{
				m_helper.Host.ProtocolMessage("BmConnect Verbindung mit Host \"" + connector.Hostname + "\" beendet: " + e.Exception.Message);
			}
			else
			{
				m_helper.Host.ProtocolMessage("BmConnect Verbindung mit Host \"" + connector.Hostname + "\" beendet");
			}
		}

		private void connector_Connected(object sender, EventArgs e)
		{
			var connector = (BmConnectConnector)sender;
			m_helper.Host.ProtocolMessage("BmConnect mit Host \"" + connector.Hostname + "\" verbunden");
		}

		/// <summary>
		/// Handlers are detached before Disconnect so closing the local connection does not route
		/// back into virtualClient_Disconnected and kick a client that is already being removed.
		/// </summary>
		private void connector_DeleteClient(object sender, BmConnectNewClientEventArgs e)
		{
			var connector = (BmConnectConnector)sender;
			var client = e.Client;
		    var virtualClient = e.Client.Handler;
			virtualClient.Connected -= new EventHandler<BmConnectEventArgs>(virtualClient_Connected);
			virtualClient.NewData -=new EventHandler<BmConnectDataEventArgs>(virtualClient_NewData);
			virtualClient.Disconnected -=new EventHandler<BmConnectEventArgs>(virtualClient_Disconnected);
			virtualClient.Disconnect();

			lock(m_virtualClients)
			{
				m_virtualClients.Remove(virtualClient);
			}
		}

		/// <summary>
		/// Relays remote data to the local handler; if sending fails, the remote client is kicked
		/// from its connector.
		/// </summary>
		private void connector_NewData(object sender, BmConnectDataEventArgs e)
		{
			var connector = e.Client.Connector;
			var handle = e.Client.Handler;
			try
			{
				handle.Send(e.Buffer, e.Offset, e.Length);
			}
			catch(Exception)
			{
				connector.KickClient(e.Client);
			}
		}

		private void connector_NewClient(object sender, BmConnectNewClientEventArgs e)
		{
			var connector = (BmConnectConnector)sender;
			var client = e.Client;
			var virtualClient = new BmConnectRemoteClientHandler(client);
			virtualClient.Connected += new EventHandler<BmConnectEventArgs>(virtualClient_Connected);
			virtualClient.NewData += new EventHandler<BmConnectDataEventArgs>(virtualClient_NewData);
			virtualClient.Disconnected +=new EventHandler<BmConnectEventArgs>(virtualClient_Disconnected);
			// Blocks this event thread on WaitLock until virtualClient_Connected sets it, so the
			// accept decision sees the result of the local connect.
			virtualClient.Connect(new IPEndPoint(IPAddress.Loopback, 8080));
			client.WaitLock.WaitOne();

			// Handler and Connector are assigned only on success; the relay handlers read them
			// from the client afterwards.
			if(virtualClient.IsConnected)
			{
				e.Accept = true;
				client.Handler = virtualClient;
				client.Connector = connector;
				lock(m_virtualClients)
				{
					m_virtualClients.Add(virtualClient);
				}
			}
		}

		/// <summary>
		/// When the local connection closes, the matching remote client is kicked; any exception
		/// from that is ignored.
		/// </summary>
		private void virtualClient_Disconnected(object sender, BmConnectEventArgs e)
		{
            try
            {
                var virtualClient = (BmConnectRemoteClientHandler)sender;
                var client = e.Client;
                var connector = e.Client.Connector;
                connector.KickClient(client);
            }
            catch(Exception)
            {
            }
		}
		/// <summary>
		/// Relays local data back through the connector to the remote client, kicking it if the
		/// send throws.
		/// </summary>
		private void virtualClient_NewData(object sender, BmConnectDataEventArgs e)
		{
            try
            {
    			e.Client.Connector.Send(e.Client, e.Buffer, e.Offset, e.Length);
            }
            catch(Exception)
            {
                e.Client.Connector.KickClient(e.Client);
            }
		}

		private void virtualClient_Connected(object sender, BmConnectEventArgs e)
		{
			var virtualClient = (BmConnectRemoteClientHandler)sender;
			var client = e.Client;
			// Releases the wait in connector_NewClient for this client.
			client.WaitLock.Set();
		}
		
		#endregion
		#region BosMon.Data.IMonitoredSource Members

		public string MonitoredSourceName
		{
			get { return "BmConnect"; }
		}

		public string MonitoredSourceGroupName
		{
			get { return "Netzwerk"; }
		}

		/// <summary>
		/// Starting and stopping are driven by Start and Stop, not through the monitored-source
		/// calls.
		/// </summary>
		public void SourceStart()
		{
			
		}

		public void SourceStop()
		{
			
		}

		public BosMon.Data.SourceState SourceState
		{
			get 
			{
			    // Disabled when not started; OK as soon as one connector is Connected; otherwise
			    // Error, including while no connector exists yet because lookups are pending or
			    // failed.
			    if(!m_isStarted)
			    {
			        return BosMon.Data.SourceState.Disabled;
			    }
			    lock(m_connectors)
			    {
			        foreach(var c in m_connectors)
			        {
			            if(c.ConnectionState == BmConnectConnector.BmConnectConnectorState.Connected)
			            {
			                return BosMon.Data.SourceState.OK;
			            }
			        }
			    }
			    return BosMon.Data.SourceState.Error;
			}
		}

		public bool IsSourceEnabled
		{
			get { return true; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}


		private void Dispose(bool dispose)
		{
			// The flag makes repeated Dispose calls no-ops; unregistering and stopping run only on
			// the first call with dispose true.
			if(m_isDisposed == false)
			{
				if( dispose )
				{
					UnregisterMonitoredSource();
					Stop();
				}
				m_isDisposed = true;
			}
		}
		#endregion
	}
}
