/*
 * Keeps one WebSocket session to a remote server and bridges the server's connection requests to
 * local device connections. A start or reconnect clears the queue, queues a login sequence
 * (credentials, device profile, then a "RAM" request) and opens the channel. Queued sends run one
 * at a time: when the channel opens and after each server response. State changes go through
 * ChangeState, which updates the monitored source and raises stateChanged. A registered handler
 * starts the watchdog on CONNECTED and schedules a reconnect on DISCONNECTED. Notifications open
 * or close DeviceConnection objects, and binary packets of kind 1 carry payload bytes both ways,
 * keyed by connection id.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WebSocketSharp;
using BmConnect;
using TelegramNetIO;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Exceptions;
using BosMon.Threading;
using BosMon.Utils;
using BosMon.Log;

internal sealed class DeviceSessionManager : IBmConnectHandler, IDisposable
{
	private delegate void NoArgHandler();

	private delegate void ThreeArgHandler<T0, T1, T2>(T0 p0, T1 p1, T2 p2);

	/// <summary>
	/// A queued step that is run later, once the channel is connected.
	/// </summary>
	private interface IQueuedAction
	{
		void Execute();
	}

	/// <summary>
	/// Binds a three-argument handler to its arguments when it is queued, so the values in use are
	/// the ones given at enqueue time.
	/// </summary>
	private sealed class ThreeArgAction<T0, T1, T2> : IQueuedAction
	{
		private readonly ThreeArgHandler<T0, T1, T2> handler;
		private readonly T0 first;
		private readonly T1 second;
		private readonly T2 third;
		public ThreeArgAction(ThreeArgHandler<T0, T1, T2> handler, T0 first, T1 second, T2 third)
		{
			this.handler = handler;
			this.first = first;
			this.second = second;
			this.third = third;
		}
		public void Execute()
		{
			handler(first, second, third);
		}
	}
	
	private sealed class NoArgAction : IQueuedAction
	{
		private readonly NoArgHandler action;
		public NoArgAction(NoArgHandler action)
		{
			this.action = action;
		}
		public void Execute()
		{
			action();
		}
	}
	
	/// <summary>
	/// Sends waiting for the channel. ProcessQueue takes off at most one per call, so the order of
	/// enqueuing is the order of sending.
	/// </summary>
	private LockFreeQueue<IQueuedAction> pendingActions = new LockFreeQueue<IQueuedAction>();
	/// <summary>
	/// Live device connections keyed by the server-assigned connection id. AddConnection and
	/// RemoveConnection keep the handler subscriptions in step with membership.
	/// </summary>
	private LockedObservableDictionary<uint, DeviceConnection> connections = new LockedObservableDictionary<uint, DeviceConnection>();
	/// <summary>
	/// For each connection opened by an "ERD" notification, the notification itself is kept here
	/// until a close handler answers it using its Id and Label.
	/// </summary>
	private LockedObservableDictionary<uint, DeviceDescriptor> pendingReplies = new LockedObservableDictionary<uint, DeviceDescriptor>();
	private ChallengeCallback logHandler;
	private IPEndPoint remoteEndPoint;
	private ConnectionStates connectionState;
	/// <summary>
	/// DateTime.Now.Ticks recorded by ChangeState at the most recent state change.
	/// </summary>
	public long stateChangedTicks;
	private EventHandler<BmConnectConnectionStateChangedEventArgs> stateChanged;
	private bool disposed = default;
	private bool sessionStarted = default;
	private MonitoredSource monitoredSource = default;
	private DeviceProfile deviceProfile = default;
	private Task watchdogTask = default;
	private CancellationTokenSource watchdogCancellation = default;
	/// <summary>
	/// Shared across instances; each constructor takes the current value and then increments it, so
	/// the first instance gets SourceId 0 and the second gets 1.
	/// </summary>
	private static int nextId;
	public readonly WebSocketChannel client = default;
	private object syncRoot = new object();
	private string name;
	private int id;

	/// <summary>
	/// Both arguments must be non-null. The source is registered and the handlers are attached
	/// here, but nothing connects until StartSession runs.
	/// </summary>
	public DeviceSessionManager(string name, WebSocketChannel channel)
	{
		if (name == null) throw new BosMonArgumentNullException();
		if (channel == null) throw new BosMonArgumentNullException();
		client = channel;
		SetName(name);
		RegisterMonitoredSource();
		AttachClientHandlers();
		AttachStateHandler();
		SetId(nextId++);
	}

	public ChallengeCallback GetLogHandler()
	{
		return logHandler;
	}

	public void SetLogHandler(ChallengeCallback value)
	{
		logHandler = value;
	}

	public IPEndPoint GetRemoteEndPoint()
	{
		return remoteEndPoint;
	}

	public void SetRemoteEndPoint(IPEndPoint value)
	{
		remoteEndPoint = value;
	}

	public ConnectionStates GetConnectionState()
	{
		return connectionState;
	}

	protected void SetConnectionState(ConnectionStates value)
	{
		connectionState = value;
	}

	/// <summary>
	/// Adds a handler without a lock. It reads the field, builds the combined delegate, and retries
	/// if another thread replaced the field between the read and the CompareExchange.
	/// </summary>
	public void AddStateChanged(EventHandler<BmConnectConnectionStateChangedEventArgs> value)
	{
		EventHandler<BmConnectConnectionStateChangedEventArgs> current = stateChanged;
		
		EventHandler<BmConnectConnectionStateChangedEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<BmConnectConnectionStateChangedEventArgs> combined = (EventHandler<BmConnectConnectionStateChangedEventArgs>)System.Delegate.Combine(previous, value);
			// CompareExchange returns the value it found. If that is not the delegate the
			// combination was built from, the loop runs again with the newer value.
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, combined, previous);
		}
		while ((object)(current) != previous);
		
	}

	/// <summary>
	/// Same lock-free retry loop as AddStateChanged, but it removes the handler instead of adding
	/// it.
	/// </summary>
	public void RemoveStateChanged(EventHandler<BmConnectConnectionStateChangedEventArgs> value)
	{
		EventHandler<BmConnectConnectionStateChangedEventArgs> current = stateChanged;
		
		EventHandler<BmConnectConnectionStateChangedEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<BmConnectConnectionStateChangedEventArgs> remaining = (EventHandler<BmConnectConnectionStateChangedEventArgs>)System.Delegate.Remove(previous, value);
			current = System.Threading.Interlocked.CompareExchange(ref stateChanged, remaining, previous);
		}
		while ((object)(current) != previous);
		
	}

	public string Name
	{
		get
		{
			return name;
		}
	}

	private void SetName(string value)
	{
		name = value;
	}

	public int SourceId
	{
		get
		{
			return id;
		}
	}

	private void SetId(int value)
	{
		id = value;
	}

	public DeviceProfile GetDeviceProfile()
	{
		return deviceProfile;
	}

	/// <summary>
	/// Stores the profile first so the queued SendDeviceProfile sends the new value. It is only
	/// sent right away if the channel is connected.
	/// </summary>
	public void SetDeviceProfile(DeviceProfile value)
	{
		deviceProfile = value;
		Enqueue(new NoArgAction(delegate
		{
			SendDeviceProfile();
		}));
		ProcessQueue();
	}

	/// <summary>
	/// Makes the session visible in the host's source list. Start and stop requests from there are
	/// routed to StartSession and StopSession.
	/// </summary>
	private void RegisterMonitoredSource()
	{
		monitoredSource = new MonitoredSource(Misc.CreateUID(), "Bosmon Connect", "Bosmon Connect");
		monitoredSource.OnStartRequested += OnStartRequested;
		monitoredSource.OnStopRequested += OnStopRequested;
		BosMon.BosMonClasses.Host.GetMonitoredSources().Sources.Add((IMonitoredSource)monitoredSource);
	}

	private void UnregisterMonitoredSource()
	{
		BosMon.BosMonClasses.Host.GetMonitoredSources().Sources.Remove((IMonitoredSource)monitoredSource);
		monitoredSource.OnStartRequested -= OnStartRequested;
		monitoredSource.OnStopRequested -= OnStopRequested;
	}

	/// <summary>
	/// Exceptions are discarded so they do not reach the monitored source's event raiser.
	/// </summary>
	private void OnStopRequested(object sender, EventArgs e)
	{
		try
		{
			StopSession();
		}
		catch
		{
		}
	}

	private void OnStartRequested(object sender, EventArgs e)
	{
		try
		{
			StartSession();
		}
		catch
		{
		}
	}

	/// <summary>
	/// Maps session state to the source state. Not started gives Disabled; started and ONLINE gives
	/// Online; any other state gives Offline, including CONNECTING and CONNECTED.
	/// </summary>
	private void UpdateSourceState()
	{
		if (!sessionStarted)
		{
			monitoredSource.SourceState = SourceState.Disabled;
			return;
		}
		if (GetConnectionState() == ConnectionStates.ONLINE)
		{
			monitoredSource.SourceState = SourceState.Online;
			return;
		}
		monitoredSource.SourceState = SourceState.Offline;
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// Only the first disposing call stops the session and unhooks from the host and the channel.
	/// The flag is set on every call.
	/// </summary>
	protected void Dispose(bool disposing)
	{
		if (!disposed)
		{
			if (disposing)
			{
				StopSession();
				UnregisterMonitoredSource();
				DetachClientHandlers();
			}
		}
		disposed = true;
	}

	/// <summary>
	/// Idempotent under syncRoot. A second call while a session is running returns without
	/// reconnecting.
	/// </summary>
	public void StartSession()
	{
		object obj = syncRoot;
		bool flag = false;
		try
		{
			System.Threading.Monitor.Enter(obj, ref flag);
			if (sessionStarted)
			{
				return;
			}
			sessionStarted = true;
			ConnectInternal();
		}
		finally
		{
			if (flag)
			{
				System.Threading.Monitor.Exit(obj);
			}
		}
	}

	/// <summary>
	/// Runs after the reconnect delay. It returns without action if the session was stopped in the
	/// meantime, or if the state has left DISCONNECTED.
	/// </summary>
	protected void ReconnectIfDisconnected()
	{
		object obj = syncRoot;
		bool flag = false;
		try
		{
			System.Threading.Monitor.Enter(obj, ref flag);
			if (!sessionStarted)
			{
				return;
			}
			if (GetConnectionState() == ConnectionStates.DISCONNECTED)
			{
				ConnectInternal();
			}
		}
		finally
		{
			if (flag)
			{
				System.Threading.Monitor.Exit(obj);
			}
		}
	}

	/// <summary>
	/// Callers hold syncRoot. Old queued sends, connections and pending replies are dropped so
	/// nothing from the previous channel carries into the new one.
	/// </summary>
	protected void ConnectInternal()
	{
		ClearQueue();
		RemoveAllConnections();
		ClearPendingReplies();
		// The login order: credentials, device profile, then the "RAM" request. The "RAM" reply is
		// what moves the state to ONLINE.
		EnqueueRange(new NoArgAction[3]
		{
			new NoArgAction(delegate
			{
				StatusRecord record = new StatusRecord();
				record.Id = client.NextId();
				record.Label = "CRE";
				// The credentials payload is the application's product version converted by
				// BosMonVersion to a ulong and sent as a decimal string.
				record.Payload = new BosMonVersion(Application.ProductVersion).ToULong().ToString();
				logHandler?.Invoke(this, 0u, "Sending credentials");
				client.Send(record, 60000, OnCredentialsReply);
			}), new NoArgAction(SendDeviceProfile), new NoArgAction(SendRemoveMonitoring)
		});
		// Nothing is sent here. The first queued action runs from OnClientOpened once the channel
		// reports it is open.
		client.Connect();
		ChangeState(ConnectionStates.CONNECTING);
	}

	public void StopSession()
	{
		object obj = syncRoot;
		bool flag = false;
		try
		{
			System.Threading.Monitor.Enter(obj, ref flag);
			if (!sessionStarted)
			{
				return;
			}
			sessionStarted = false;
			StopInternal();
		}
		finally
		{
			if (flag)
			{
				System.Threading.Monitor.Exit(obj);
			}
		}
	}

	/// <summary>
	/// Called with sessionStarted already false by StopSession, so the source becomes Disabled.
	/// When OnStateChanged calls it, the flag stays true and the source shows Offline.
	/// </summary>
	protected void StopInternal()
	{
		UpdateSourceState();
		StopWatchdog();
		// Connection streams are closed before the channel is disconnected. Their entries stay in
		// the dictionary until the next ConnectInternal removes them.
		CloseConnections();
		client.Disconnect();
	}

	private void StartWatchdog()
	{
		watchdogCancellation = new CancellationTokenSource();
		watchdogTask = Task.Run(RunWatchdogAsync, watchdogCancellation.Token);
	}

	/// <summary>
	/// Exceptions from cancelling or waiting are logged, not thrown. The task reference is cleared
	/// in every case, so a later CONNECTED state starts a fresh watchdog.
	/// </summary>
	private void StopWatchdog()
	{
		try
		{
			if (watchdogTask != null)
			{
				watchdogCancellation.Cancel();
				watchdogTask.Wait();
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error while trying to shutdown watchdog!", ex);
		}
		watchdogTask = null;
	}

	/// <summary>
	/// Queues the "RAM" request; its reply sets the state to ONLINE.
	/// </summary>
	public void QueueAuthentication()
	{
		Enqueue(new NoArgAction(SendRemoveMonitoring));
		ProcessQueue();
	}

	public void QueueLogout()
	{
		Enqueue(new NoArgAction(SendRequestAll));
		ProcessQueue();
	}

	/// <summary>
	/// Fire-and-forget variant. The null completion source means the reply is only logged.
	/// </summary>
	public void SetAcmeChallenge(string sni, string certificate)
	{
		Enqueue(new ThreeArgAction<string, string, TaskCompletionSource<bool>>(SendAcmeChallenge, sni, certificate, null));
		ProcessQueue();
	}

	/// <summary>
	/// The returned task is faulted with "Not connected!" if the channel is not connected. In that
	/// case the action stays queued until the next ConnectInternal clears the queue.
	/// </summary>
	public Task<bool> SetAcmeChallengeAsync(string sni, string certificate)
	{
		TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();
		Enqueue(new ThreeArgAction<string, string, TaskCompletionSource<bool>>(SendAcmeChallenge, sni, certificate, completion));
		ProcessQueue(completion);
		return completion.Task;
	}

	/// <summary>
	/// Holds the connection lock while scanning and returns the remote address of the first
	/// connection whose local endpoint has the given port. Connections with no local endpoint are
	/// skipped; for example, port 5000 matches a connection bound locally to port 5000.
	/// </summary>
	public bool TryGetAddressByPort(int port, out IPAddress ipAddress)
	{
		connections.Lock();
		try
		{
			foreach (DeviceConnection value in connections.Values)
			{
				IPEndPoint endPoint = value.GetLocalEndPoint();
				if (endPoint != null && endPoint.Port == port)
				{
					ipAddress = value.RemoteAddress;
					return true;
				}
			}
		}
		finally
		{
			connections.Unlock();
		}
		ipAddress = null;
		return false;
	}

	/// <summary>
	/// The state is stored before the event is raised, so handlers such as OnStateChanged read the
	/// new state.
	/// </summary>
	private void ChangeState(ConnectionStates state)
	{
		SetConnectionState(state);
		stateChangedTicks = DateTime.Now.Ticks;
		UpdateSourceState();
		BosMon.BosMonClasses.Host.ProtocolMessage("BMC-State changed to: " + state);
		stateChanged?.Invoke(this, new BmConnectConnectionStateChangedEventArgs(state));
	}

	private void ChangeState(ConnectionStates state, string reason)
	{
		SetConnectionState(state);
		stateChangedTicks = DateTime.Now.Ticks;
		UpdateSourceState();
		BosMon.BosMonClasses.Host.ProtocolMessage("BMC-State changed to: " + state + " Reason: " + reason);
		stateChanged?.Invoke(this, new BmConnectConnectionStateChangedEventArgs(state, reason));
	}

	public bool IsConnected
	{
		get
		{
			if (GetConnectionState() == ConnectionStates.CONNECTED)
			{
				return true;
			}
			return GetConnectionState() == ConnectionStates.ONLINE;
		}
	}

	private void ClearPendingReplies()
	{
		pendingReplies.Clear();
	}

	/// <summary>
	/// Runs at most one queued action. Later actions wait for the next trigger: a channel open or a
	/// server response.
	/// </summary>
	private void ProcessQueue()
	{
		if (!IsConnected)
		{
			return;
		}
		if (pendingActions.Dequeue(out var action))
		{
			action.Execute();
		}
	}

	/// <summary>
	/// Same as ProcessQueue, but it reports failure through the given completion source before
	/// rethrowing.
	/// </summary>
	private void ProcessQueue<T>(TaskCompletionSource<T> task)
	{
		if (!IsConnected)
		{
			task?.SetException(new BosMonIOException("Not connected!"));
			return;
		}
		try
		{
			if (pendingActions.Dequeue(out var action))
			{
				action.Execute();
			}
		}
		catch (Exception)
		{
			task?.SetException(new BosMonIOException("Not connected!"));
			throw;
		}
	}

	private void ClearQueue()
	{
		while (pendingActions.Dequeue(out var _))
		{
		}
	}

	private void EnqueueRange(IQueuedAction[] actions)
	{
		foreach (IQueuedAction item in actions)
		{
			pendingActions.Enqueue(item);
		}
	}

	private void Enqueue(IQueuedAction action)
	{
		pendingActions.Enqueue(action);
	}

	private void AttachClientHandlers()
	{
		client.AddOpenHandler(OnClientOpened);
		client.AddCloseEventHandler(OnClientClosed);
		client.AddErrorHandler(OnClientError);
		client.AddBinaryReceived(OnBinaryReceived);
		client.AddNotificationReceived(OnNotificationReceived);
		client.AddTimedOut(OnTimedOut);
		client.AddResponseReceived(OnResponseReceived);
	}

	private void OnClientError(object sender, WebSocketSharp.ErrorEventArgs e)
	{
		logHandler?.Invoke(this, 0u, "BMC-Error:" + e.Message);
		BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "BMC-Exception:", e.Exception);
	}

	private void AttachStateHandler()
	{
		AddStateChanged(OnStateChanged);
	}

	/// <summary>
	/// Runs inside ChangeState on the thread that raised the change.
	/// </summary>
	private void OnStateChanged(object sender, BmConnectConnectionStateChangedEventArgs e)
	{
		try
		{
			// A drop while the session is meant to run tears down local state and tries again
			// after 60000 ms. A drop after StopSession falls through and does nothing.
			if (e.ConnectionState == ConnectionStates.DISCONNECTED && sessionStarted)
			{
				StopInternal();
				ReconnectAfterDelay(60000, CancellationToken.None);
				return;
			}
			// The watchdogTask check keeps repeated CONNECTED changes, such as the one from a
			// "RAL" reply, from starting a second watchdog.
			if (e.ConnectionState == ConnectionStates.CONNECTED && watchdogTask == null)
			{
				StartWatchdog();
				return;
			}
		}
		catch (Exception exception)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "BMC-Exception:", exception);
		}
	}

	/// <summary>
	/// Uses no cancellation, so the delay always completes. Whether a reconnect happens is decided
	/// afterwards by ReconnectIfDisconnected.
	/// </summary>
	private async void ReconnectAfterDelay(int delayMilliseconds, CancellationToken cancellationToken)
	{
		logHandler?.Invoke(this, 0u, "Reconnecting in " + delayMilliseconds + " ms");
		await Task.Delay(delayMilliseconds, cancellationToken).ConfigureAwait(false);
		logHandler?.Invoke(this, 0u, "Reconnecting...");
		ReconnectIfDisconnected();
	}

	/// <summary>
	/// Moving to DISCONNECTED triggers OnStateChanged, which handles teardown and the reconnect.
	/// </summary>
	private void OnClientClosed(object sender, CloseEventArgs e)
	{
		try
		{
			ChangeState(ConnectionStates.DISCONNECTED, e.Reason);
			logHandler?.Invoke(this, 0u, "Connection closed by host or WebSocket Exception!");
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error in OnReqSocketClosed(...):", ex);
		}
	}

	/// <summary>
	/// Moving to CONNECTED starts the watchdog. ProcessQueue then sends the first queued login
	/// action.
	/// </summary>
	private void OnClientOpened(object sender, EventArgs e)
	{
		try
		{
			logHandler?.Invoke(this, 0u, "Connection opened!");
			ChangeState(ConnectionStates.CONNECTED);
			// Sends the credentials record queued by ConnectInternal. Each later login step is
			// sent from OnResponseReceived.
			ProcessQueue();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error in OnReqSocketOpened(...):", ex);
		}
	}

	/// <summary>
	/// Unhooks the binary, notification, timeout and response handlers from the channel.
	/// </summary>
	private void DetachClientHandlers()
	{
		client.RemoveBinaryReceived(OnBinaryReceived);
		client.RemoveNotificationReceived(OnNotificationReceived);
		client.RemoveTimedOut(OnTimedOut);
		client.RemoveResponseReceived(OnResponseReceived);
	}

	/// <summary>
	/// Every response advances the queue by one action, which chains the queued sends one after
	/// another.
	/// </summary>
	private void OnResponseReceived(object sender, ReplyEventArgs e)
	{
		try
		{
			ProcessQueue();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error in OnAddMonitoring(...):", ex);
		}
	}

	private void OnTimedOut(object sender, AckEventArgs e)
	{
		logHandler?.Invoke(this, 0u, "Sending added rx");
	}

	private void CloseConnections()
	{
		logHandler?.Invoke(this, 0u, "Clearing callmaps...");
		foreach (KeyValuePair<uint, DeviceConnection> item in connections)
		{
			item.Value.CloseStream();
		}
	}

	/// <summary>
	/// Values are copied into an array first because RemoveConnection deletes from the dictionary
	/// being iterated.
	/// </summary>
	private void RemoveAllConnections()
	{
		connections.Lock();
		try
		{
			if (connections.Count > 0)
			{
				DeviceConnection[] array = new DeviceConnection[connections.Count];
				connections.Values.CopyTo(array, 0);
				for (int i = 0; i < array.Length; i++)
				{
					RemoveConnection(array[i]);
				}
			}
		}
		finally
		{
			connections.Unlock();
		}
	}

	private DeviceConnection FindConnection(uint connectionId)
	{
		if (connections.TryGetValue(connectionId, out var value))
		{
			return value;
		}
		return null;
	}

	/// <summary>
	/// Both close handlers subscribe to the same disconnect event. Each checks pendingReplies, so
	/// only one of them answers a given notification.
	/// </summary>
	private void AddConnection(DeviceConnection connection)
	{
		connection.AddDisconnected(OnReceiveClosed);
		connection.AddDisconnected(OnSendClosed);
		connection.AddDataReceived(OnConnectionData);
		connections.Add(connection.ConnectionId, connection);
	}

	private void RemoveConnection(DeviceConnection connection)
	{
		connection.RemoveDisconnected(OnReceiveClosed);
		connection.RemoveDisconnected(OnSendClosed);
		connection.RemoveDataReceived(OnConnectionData);
		connections.Remove(connection.ConnectionId);
	}

	private void SendDeviceProfile()
	{
		StatusRecord record = new StatusRecord
		{
			Id = client.NextId(),
			Label = "MAC",
			Payload = deviceProfile
		};
		logHandler?.Invoke(this, 0u, "Sending my added");
		client.Send(record, 60000, OnProfileReply);
	}

	private void SendRemoveMonitoring()
	{
		StatusRecord record = new StatusRecord
		{
			Id = client.NextId(),
			Label = "RAM"
		};
		logHandler?.Invoke(this, 0u, "Sending my removed");
		client.Send(record, 60000, OnRemoveReply);
	}

	private void SendRequestAll()
	{
		StatusRecord record = new StatusRecord
		{
			Id = client.NextId(),
			Label = "RAL"
		};
		logHandler?.Invoke(this, 0u, "Sending request all");
		client.Send(record, 60000, delegate
		{
			ChangeState(ConnectionStates.CONNECTED);
			logHandler?.Invoke(this, 0u, "Enabling ready monitoring flag");
		});
	}

	/// <summary>
	/// The record carries the SNI in Payload and the certificate in Context. A send failure is put
	/// on the task and rethrown to the caller of ProcessQueue.
	/// </summary>
	private void SendAcmeChallenge(string sni, string cert, TaskCompletionSource<bool> task)
	{
		try
		{
			StatusRecord record = new StatusRecord();
			record.Id = client.NextId();
			record.Label = "SAC";
			record.Payload = sni;
			record.Context = cert;
			logHandler?.Invoke(this, 0u, "Sending ACME challenge");
			client.Send(record, 60000, delegate(object sender, ReplyEventArgs e)
			{
				if (logHandler != null)
				{
					logHandler(this, 0u, "Error " + ((e.Reply.Payload != null) ? e.Reply.Payload.ToString() : null));
				}
				// The result is true only when the reply payload's text is exactly "ACK". A null
				// payload gives false.
				task?.SetResult(e.Reply.Payload?.ToString() == "ACK");
			});
		}
		catch (Exception exception)
		{
			task?.TrySetException(exception);
			throw;
		}
	}

	/// <summary>
	/// Forwards local device data to the server as a kind 1 packet tagged with the connection id,
	/// the reverse of OnBinaryReceived.
	/// </summary>
	private void OnConnectionData(object sender, DataReceivedEventArgs e)
	{
		DeviceConnection connection = e.Source;
		try
		{
			logHandler?.Invoke(this, connection.ConnectionId, "Sending RTP packet #" + e.Data.Length + " bytes");
			Packet packet = new Packet(1, e.Source.ConnectionId, e.Data, e.Length);
			client.Send(packet);
		}
		catch (Exception ex)
		{
			logHandler?.Invoke(this, connection.ConnectionId, ex.Message);
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error sending BMC-RTP!", ex);
		}
	}

	/// <summary>
	/// Handles server notifications by label; labels not listed are ignored. A parse failure is
	/// logged and the notification is dropped.
	/// </summary>
	private void OnNotificationReceived(object sender, ResultEventArgs e)
	{
		try
		{
			switch (e.Result.Label)
			{
			case "ACK/SAC":
			{
				object obj = e.Result.Payload;
				if (e.Result.Context.Equals("reason"))
				{
					BosMon.BosMonClasses.Host.AddMessage(MessageType.Error, "Error at server sent: " + ((obj != null) ? obj.ToString() : null));
				}
				break;
			}
			// Payload is the decimal connection id and Context is the IP address text. The
			// connection connects to the configured remote endpoint.
			case "ERD":
			{
				uint connectionId = uint.Parse(e.Result.Payload.ToString());
				IPAddress address = IPAddress.Parse(e.Result.Context.ToString());
				logHandler?.Invoke(this, connectionId, "Listening on");
				DeviceConnection connection = new DeviceConnection(connectionId, address);
				AddConnection(connection);
				logHandler?.Invoke(this, connectionId, "Remote EP: " + GetRemoteEndPoint()?.ToString());
				// The notification is recorded before BeginConnect, so a close handler can answer
				// it whenever the connection ends.
				pendingReplies.Add(connection.ConnectionId, e.Result);
				connection.BeginConnect(GetRemoteEndPoint());
				break;
			}
			// Server-side removal. Handlers are detached before the stream is closed, so the close
			// handlers do not answer or announce a removal the server already knows about.
			case "WRD":
			{
				uint key = uint.Parse(e.Result.Payload.ToString());
				DeviceConnection value = FindConnection(key);
				if (value != null)
				{
					logHandler?.Invoke(this, key, "Removing monitoring");
					RemoveConnection(value);
					pendingReplies.Remove(value.ConnectionId);
					logHandler?.Invoke(this, key, "Listening off!");
					value.CloseStream();
				}
				break;
			}
			}
		}
		catch (Exception ex)
		{
			logHandler?.Invoke(this, 0u, ex.Message);
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error on receiving BMC-CredentialsPacket!", ex);
		}
	}

	/// <summary>
	/// First case: the connection still has a pending notification. It is answered with "OK" if the
	/// channel is connected. Second case: there is none, because it was answered earlier or never
	/// recorded. The connection is then removed and a "WRD" record with its id is sent, with
	/// timeout 0 and no callback.
	/// </summary>
	private void OnSendClosed(object sender, ConnectionEventArgs e)
	{
		DeviceConnection connection = e.Connection;
		try
		{
			logHandler?.Invoke(this, connection.ConnectionId, "Sending P-closed");
			if (pendingReplies.TryGetValue(connection.ConnectionId, out var value))
			{
				pendingReplies.Remove(e.Connection.ConnectionId);
				ConfigRequest request = new ConfigRequest
				{
					Id = value.Id,
					ReplyTo = value.Label,
					Payload = "OK"
				};
				if (client.IsConnected())
				{
					client.Send(request);
				}
				return;
			}
			RemoveConnection(connection);
			value = new StatusRecord
			{
				Id = client.NextId(),
				Label = "WRD",
				Payload = connection.ConnectionId.ToString()
			};
			if (client.IsConnected())
			{
				client.Send(value, 0, null);
			}
		}
		catch (Exception ex)
		{
			logHandler?.Invoke(this, connection.ConnectionId, ex.Message);
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error at stop SendPacket(...):", ex);
		}
	}

	/// <summary>
	/// Only answers a still-pending notification, with "OK,Closed". Otherwise it does nothing and
	/// leaves removal to OnSendClosed.
	/// </summary>
	private void OnReceiveClosed(object sender, ConnectionEventArgs e)
	{
		DeviceConnection connection = e.Connection;
		try
		{
			if (pendingReplies.TryGetValue(connection.ConnectionId, out var value))
			{
				logHandler?.Invoke(this, connection.ConnectionId, "Sending R-closed");
				pendingReplies.Remove(e.Connection.ConnectionId);
				ConfigRequest request = new ConfigRequest
				{
					Id = value.Id,
					ReplyTo = value.Label,
					Payload = "OK,Closed"
				};
				client.Send(request);
			}
		}
		catch (Exception ex)
		{
			logHandler?.Invoke(this, connection.ConnectionId, ex.Message);
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error at stop ReceivePacket(...):", ex);
		}
	}

	private void OnBinaryReceived(object sender, BinaryMessageEventArgs e)
	{
		DeviceConnection connection = null;
		try
		{
			// Only kind 1 packets for a known connection id are written. Other kinds and unknown
			// ids are silently skipped.
			if (e.Data.GetKind() == 1 && connections.TryGetValue(e.Data.GetId(), out connection))
			{
				logHandler?.Invoke(this, connection.ConnectionId, "RTP-Data (" + e.Data.GetPayload().Length + ") ");
				connection.Write(e.Data.GetPayload());
			}
		}
		catch (Exception exception)
		{
			logHandler?.Invoke(this, (connection != null) ? connection.ConnectionId : 0u, exception.Message);
			BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error BmConnect.OnRTPData(...):", exception);
		}
	}

	/// <summary>
	/// Every 60000 ms it has the channel raise expired requests and check idleness. It runs until
	/// the token is cancelled; the cancellation exception is expected and not logged.
	/// </summary>
	private async Task RunWatchdogAsync()
	{
		try
		{
			using (ThreadItem thread = ThreadLog.Create("BMC-Watchdog"))
			{
				while (true)
				{
					await Task.Delay(60000, watchdogCancellation.Token).ConfigureAwait(false);
					thread.Log("Watchdog check");
					client.RaiseExpiredRequests();
					client.CheckIdle();
				}
			}
		}
		catch (Exception ex)
		{
			if (!(ex is TaskCanceledException))
			{
				BosMonLog.WriteException(LogSeverity.Error, "Bosmon Connect", "Error while trying to shutdown watchdog!", ex);
			}
		}
	}

	private void OnCredentialsReply(object sender, ReplyEventArgs e)
	{
		logHandler?.Invoke(this, 0u, "Error at credentials " + ((e.Request.Payload != null) ? e.Request.Payload.ToString() : null));
	}

	private void OnProfileReply(object sender, ReplyEventArgs e)
	{
		logHandler?.Invoke(this, 0u, "Error at adding " + ((e.Reply.Payload != null) ? e.Reply.Payload.ToString() : null));
	}

	/// <summary>
	/// The reply to the "RAM" request is what puts the session ONLINE, whatever its content.
	/// </summary>
	private void OnRemoveReply(object sender, ReplyEventArgs e)
	{
		ChangeState(ConnectionStates.ONLINE);
		logHandler?.Invoke(this, 0u, "Monitoring is online");
	}
}
