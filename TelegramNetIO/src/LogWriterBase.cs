using BosMon.Utils;
using BosMon.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using WebSocketSharp;
using MessageEventArgs = WebSocketSharp.MessageEventArgs;
using System.Security.Authentication;
using PelneNor.RangeAlarm;
using TelegramNetIO;

/// <summary>
/// Subclasses supply HandleMessage and must call InitializeSocket first, since the other socket
/// members use the socket without a null check.
/// </summary>
abstract class LogWriterBase
{
    #region Data members

    private WebSocket webSocket;
    private IRangeAlarmHandler rangeAlarmHandler;

    private EventHandler _linkStatusChange = null;

    #endregion

    #region Event handlers

    protected abstract void HandleMessage(string msgString);

    public void AddStatusListener(EventHandler _event)
    {
        // Thread-safe add event handler
        System.EventHandler comparand;
        // Combine builds a new delegate, and CompareExchange stores it only if no other thread
        // changed the field in the meantime. Otherwise the loop retries with the newer value.
        EventHandler original = _linkStatusChange;
        do
        {
            comparand = original;
            System.EventHandler value = (EventHandler)System.Delegate.Combine(comparand, _event);
            original = System.Threading.Interlocked.CompareExchange(ref _linkStatusChange, value, comparand);
        } while (original != comparand);
    }

    public void RemoveStatusListener(EventHandler _event)
    {
        // Thread-safe remove event handler
        System.EventHandler comparand;
        // This is the same retry loop as in AddStatusListener. Removing a handler that was never
        // added leaves the list unchanged.
        EventHandler original = _linkStatusChange;
        do
        {
            comparand = original;
            System.EventHandler value = (EventHandler)System.Delegate.Remove(comparand, _event);
            original = System.Threading.Interlocked.CompareExchange(ref _linkStatusChange, value, comparand);
        } while (original != comparand);
    }

    #endregion

    #region Initialization and closing

    protected void InitializeSocket(string webSocketURI)
    {
        // Create Web Socket
        webSocket = new WebSocket(webSocketURI);
        // Handlers are attached before any connect call, so no open, error or message event is
        // missed.
        webSocket.OnOpen += OnSocketOpened;
        webSocket.OnClose += OnSocketClosed;
        webSocket.OnError += OnSocketError;
        webSocket.OnMessage += OnSocketMessage;
        // Restrict the WebSocket to TLS protocols.
        webSocket.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
    }

    /// <summary>
    /// Call this after InitializeSocket and before Connect, because websocket-sharp accepts proxy
    /// and credential settings only while no connection is open.
    /// </summary>
    protected void ConfigureProxy(string url, string username, string password)
    {
        // Set proxy settings
        webSocket.SetProxy(url, username, password);
    }

    /// <summary>
    /// The same ordering applies as for ConfigureProxy. With preAuth set, the credentials go with
    /// the first handshake request instead of waiting for a challenge.
    /// </summary>
    protected void ConfigureCredentials(string username, string password, bool preAuth)
    {
        // Set credentials.
        webSocket.SetCredentials(username, password, preAuth);
    }

    protected void UnsubscribeEvents()
    {
        // Detaching stops later socket callbacks from reaching this object. Once the reference is
        // cleared, Connect, Disconnect and SendMessage throw until InitializeSocket runs again.
        webSocket.OnOpen -= OnSocketOpened;
        webSocket.OnClose -= OnSocketClosed;
        webSocket.OnError -= OnSocketError;
        webSocket.OnMessage -= OnSocketMessage;
        webSocket = null;
    }

    /// <summary>
    /// Inicializuje a spustí obsluhu RangeAlarm
    /// </summary>
    protected void StartRangeAlarm(int checkPeriod, RangeAlarmConfiguration cfg)
    {
         // An existing handler is reused, so checkPeriod and cfg of a later call are ignored until
         // StopRangeAlarm clears it.
         if (rangeAlarmHandler == null)
         {
            rangeAlarmHandler = RangeAlarmManager.CreateHandler(checkPeriod, checkPeriod, cfg);
         }

         rangeAlarmHandler.Start();
    }

    /// <summary>
    /// Uvolní instanci RangeALarm
    /// </summary>
    protected void StopRangeAlarm()
    {
        // Does nothing when not started. Clearing the field makes the next StartRangeAlarm build a
        // new handler.
        if (rangeAlarmHandler != null)
        {
            rangeAlarmHandler.Stop();
            rangeAlarmHandler = null;
        }
    }

    #endregion

    #region Controlling Web Socket.

    /// <summary>
    /// Passes received message data to the message handler.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">MessageEventArgs that carry the received data.</param>
    /// <remarks>
    /// Should not throw error!
    /// </remarks>
    protected virtual void OnSocketMessage(object sender, MessageEventArgs e)
    {
        // Exceptions from HandleMessage are logged here rather than passed back into the socket's
        // event dispatch.
        try
        {
            HandleMessage(e.Data);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, "TelegramNetIO.cs/WebSocket_MessageReceived()", "Unhandled exception.", ex);
        }
    }

    /// <summary>
    /// Closes the connection when an error occurs.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e">ErrorEventArgs that has an exception as Exception property.</param>
    /// <remarks>
    /// Should not throw error!
    /// </remarks>
    protected virtual void OnSocketError(object sender, ErrorEventArgs e)
    {
        try
        {
            // Closing without blocking lets the error callback return at once.
            webSocket.CloseAsync();
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, "TelegramNetIO.cs/WebSocket_ErrorConnection()", "Unhandled exception.", ex);
        }
    }

    /// <summary>
    /// Handles closing of the connection.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <remarks>
    /// Should not throw error!
    /// </remarks>
    protected virtual void OnSocketClosed(object sender, CloseEventArgs e)
    {
        try
        {
            HandleConnectionStateChange(ConnectionStates.Closing);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, "TelegramNetIO.cs/WebSocket_CloseConnection()", "Unhandled exception.", ex);
        }
    }

    /// <summary>
    /// Handles opening of the connection.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    /// <remarks>
    /// Should not throw error!
    /// </remarks>
    protected virtual void OnSocketOpened(object sender, EventArgs e)
    {
        try
        {
            HandleConnectionStateChange(ConnectionStates.Open);
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, "TelegramNetIO.cs/WebSocket_OpenConnection()", "Unhandled exception.", ex);
        }
    }

    protected void SendMessage(string message)
    {
        // Send message to web socket without check if it is open.
        webSocket.Send(message);
    }
    #endregion

    #region Exposed methods

    /// <summary>
    /// Připojí se k danému Websocketu.
    /// </summary>
    public void Connect()
    {
        // Returns immediately, and the outcome arrives later through the open, error or close
        // handlers.
        webSocket.ConnectAsync();
    }

    /// <summary>
    /// Disconnects from active web socket connection.
    /// </summary>
    public void Disconnect()
    {
        webSocket.Close();
    }

    /// <summary>
    /// Disconnects from active web socket connection and doesn't wait for
    /// result.
    /// </summary>
    public void DisconnectAsync()
    {
        webSocket.CloseAsync();
    }

    /// <summary>
    /// Handles change of connection state of web socket.
    /// </summary>
    /// <param name="newState">New state of web socket.</param>
    private void HandleConnectionStateChange(ConnectionStates newState)
    {
    }

    #endregion
}
