/*
 * Exposes a WebSocketSharp connection as a monitored source whose address, proxy, credentials and
 * TLS settings come from its RangeAlarmSettingsTemplate. Connect builds the socket and wraps it in
 * a SocketSession, which relays the socket's events to handler lists with itself as sender.
 * Connect then attaches this class's handlers and starts an asynchronous connect. When the socket
 * closes while its session is still subscribed, a reconnect of the same socket is scheduled after
 * 60 seconds. Disconnect and Dispose3 cancel the session's token and close the socket, and locker
 * keeps Connect, Disconnect and the delayed reconnect from interleaving.
 */
using System;
using System.ComponentModel.Design.Serialization;
using System.Threading;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Net;
using System.Net.Security;
using WebSocketSharp;
using MessageEventArgs = WebSocketSharp.MessageEventArgs;
using BosMon.Data;
using BosMon.Exceptions;
using Timeout = System.Threading.Timeout;
using BosMon.Utils;
using BosMon.Log;
using System.Threading.Tasks;

internal sealed class WebSocketMonitoredSource : IMonitoredSource
{
    private RangeAlarmSettingsTemplate configJson;
    /// <summary>
    /// SelectClientCertificate returns this during the TLS handshake, and it may be null.
    /// </summary>
    private X509Certificate clientKeyCertificate;
    /// <summary>
    /// Null means no connection attempt is active; Connect and Disconnect test it under locker, so
    /// a repeated call does nothing.
    /// </summary>
    private SocketSession session = (SocketSession) null;
    private object locker = new object();
    /// <summary>
    /// Lets Dispose3 close the session at most once.
    /// </summary>
    private bool disposed;

    public WebSocketMonitoredSource(TelegramBridge rootObject, RangeAlarmSettingsTemplate configJson)
    {
      this.configJson = configJson;
    }

    public RangeAlarmSettingsTemplate GetConfig() => this.configJson;

    protected void SetConfig(RangeAlarmSettingsTemplate value) => this.configJson = value;

    public bool CanConnect() => this.configJson.GetEnabled();

    protected void SetEnabled(bool value) => this.configJson.SetEnabled(value);

    public int GetSourceId() => this.configJson.GetUid();

    /// <summary>
    /// The label followed by a fixed suffix from the string table.
    /// </summary>
    public string GetFullName() => this.configJson.GetLabel() + StringTable.Get(757340012);

    public string GetName() => this.configJson.GetLabel();

    public string MonitoredSourceGroupName => StringTable.Get(757339973);

    public int MonitoredSourceId => this.configJson.GetUid();

    public string MonitoredSourceName => this.configJson.GetLabel();

    public SourceState SourceState => SourceState.Normal;

    public bool IsSourceEnabled => true;

    public X509Certificate GetClientCertificate() => this.clientKeyCertificate;

    public void SetClientCertificate(X509Certificate value)
    {
      this.clientKeyCertificate = value;
      // Only a live session's socket needs this update; a socket built later asks
      // SelectClientCertificate, which reads the stored field.
      if (this.session != null)
        this.session.Socket.SslConfiguration.ClientCertificates = new X509CertificateCollection(new X509Certificate[1]{ value });
    }

    public void SourceStart() => this.Connect();

    public void SourceStop() => this.Disconnect();

    public void Connect()
    {
      lock (this.locker)
      {
        if (this.session != null)
          return;
        // Subscribe hooks the socket's events before the handlers are added, and BeginConnect runs
        // last, so every event the connect raises reaches all four handlers.
        this.session = new SocketSession(this.BuildWebSocket(this.configJson));
        this.session.Subscribe();
        this.session.AddOpenHandler(new EventHandler(this.OnSocketOpen));
        this.session.AddMessageHandler(new EventHandler<MessageEventArgs>(this.OnSocketMessage));
        this.session.AddCloseHandler(new EventHandler<CloseEventArgs>(this.OnSocketClose));
        this.session.AddErrorHandler(new EventHandler<ErrorEventArgs>(this.OnSocketError));
        this.BeginConnect();
      }
    }

    public void Disconnect()
    {
      lock (this.locker)
      {
        if (this.session == null)
          return;
        // Cancelling first means a reconnect waiting in ReconnectAfterDelay ends at its delay
        // instead of reopening the socket.
        this.ClosePendingOperations();
        // Removal works with fresh delegate instances because delegate equality compares target
        // and method, so these match the ones added in Connect.
        this.session.RemoveOpenHandler(new EventHandler(this.OnSocketOpen));
        this.session.RemoveMessageHandler(new EventHandler<MessageEventArgs>(this.OnSocketMessage));
        this.session.RemoveCloseHandler(new EventHandler<CloseEventArgs>(this.OnSocketClose));
        this.session.RemoveErrorHandler(new EventHandler<ErrorEventArgs>(this.OnSocketError));
        // Clears the subscribed flag that OnSocketClose and ReconnectAfterDelay check before
        // reconnecting.
        this.session.Unsubscribe();
        this.session = (SocketSession) null;
      }
    }

    /// <summary>
    /// ConnectAsync returns at once, and success or failure arrives later through the open, error
    /// and close events.
    /// </summary>
    private void BeginConnect()
    {
      this.ProcessOldTelegrams();
      this.session.Socket.ConnectAsync();
    }

    /// <summary>
    /// Requires a non-null session, which callers check first. Cancel comes before Close, so any
    /// close event raised by Close schedules a reconnect whose token is already cancelled.
    /// </summary>
    private void ClosePendingOperations()
    {
      this.session.cancelSource.Cancel();
      this.session.Socket.Close();
      ((IDisposable) this.session.Socket).Dispose();
    }

    /// <summary>
    /// OnSocketClose does not await this. A close at time t leads to ConnectAsync on the same
    /// socket at t plus delayMs, unless the token is cancelled meanwhile.
    /// </summary>
    private async void ReconnectAfterDelay(int delayMs, SocketSession webSocketContainer, CancellationToken delayCancellationToken)
    {
        this.LogStatus(StringTable.Get(757342640));
        try
        {
            // The continuation may run on a pool thread; it then waits for locker if Disconnect
            // holds it.
            await Task.Delay(delayMs, delayCancellationToken).ConfigureAwait(false);
        }
        catch (TaskCanceledException ex)
        {
            // Cancellation is the normal way this stops, so it is logged only at diagnostic level.
            BosMonLog.WriteException(LogSeverity.Diagnostic, StringTable.Get(757350392), StringTable.Get(757342015), (Exception) ex);
            return;
        }
        lock (this.locker)
        {
            // Rechecked under the lock because Disconnect may have unsubscribed the session during
            // the delay; the same socket object is reused rather than rebuilt.
            if (webSocketContainer.IsOpen())
            {
                this.OnReconnecting();
                webSocketContainer.Socket.ConnectAsync();
            }
        }
    }

    private void LogStatus(string message)
    {
    }

    private void OnReconnecting()
    {
    }

    private void ProcessOldTelegrams()
    {
    }

    private void OnOpened()
    {
    }

    private void OnClosed()
    {
    }

    private void OnErrorMessage(string message)
    {
    }

    private void OnSocketError(object sender, ErrorEventArgs e)
    {
      // Each socket event handler catches and logs its own exceptions so they do not flow back
      // into the socket's event dispatch.
      try
      {
        this.OnErrorMessage(e.Message);
      }
      catch (Exception ex)
      {
        BosMonLog.WriteException(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757342097), ex);
      }
    }

    private void OnSocketClose(object sender, CloseEventArgs e)
    {
      try
      {
        // SocketSession relays events with itself as sender, so the cast recovers the session the
        // close came from, which may differ from the current session field.
        SocketSession webSocketContainer = (SocketSession) sender;
        this.OnClosed();
        // The flag is false after Unsubscribe, that is, after Disconnect, and then no retry
        // follows.
        if (!webSocketContainer.IsOpen())
          return;
        // 60000 ms is one minute; the session's own token ties the wait to that session's
        // lifetime.
        this.ReconnectAfterDelay(60000, webSocketContainer, webSocketContainer.cancelSource.Token);
      }
      catch (Exception ex)
      {
        BosMonLog.WriteException(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757341282), ex);
      }
    }

    private void OnSocketOpen(object sender, EventArgs e)
    {
      try
      {
        this.OnOpened();
      }
      catch (Exception ex)
      {
        BosMonLog.WriteException(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757341253), ex);
      }
    }

    private void OnSocketMessage(object sender, MessageEventArgs e)
    {
    }

    private WebSocketSharp.WebSocket BuildWebSocket(RangeAlarmSettingsTemplate configJson)
    {
      // The address joins string-table fragments with config values: one of two prefixes chosen by
      // GetSoundEnabled, the stored text, the timeout seconds and the host name. The TLS settings
      // below follow the same sound flag.
      string str = (configJson.GetSoundEnabled() ? StringTable.Get(757341408) : StringTable.Get(757341428)) + configJson.GetStoredText() + StringTable.Get(757347370) + configJson.GetTimeoutSeconds().ToString();
      str = str + StringTable.Get(757343999) + configJson.GetHostName() + StringTable.Get(757345259);
      WebSocketSharp.WebSocket webSocket = new WebSocketSharp.WebSocket(str, Array.Empty<string>());
      if (configJson.GetAlertsEnabled())
      {
        // The proxy address and optional credentials come from the system proxy for this exact
        // URL; with no cached credential, a null user name and password are passed.
        IWebProxy systemWebProxy = WebRequest.GetSystemWebProxy();
        NetworkCredential credential = systemWebProxy.Credentials?.GetCredential(new Uri(str), string.Empty);
        webSocket.SetProxy(systemWebProxy.GetProxy(new Uri(str)).ToString(), credential?.UserName, credential?.Password);
      }
      if (configJson.GetPopupEnabled())
        webSocket.SetCredentials(configJson.GetAlarmLabel(), configJson.GetSecretValue(), true);
      if (configJson.GetSoundEnabled())
      {
        webSocket.SslConfiguration.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(this.ValidateServerCertificate);
        webSocket.SslConfiguration.ClientCertificateSelectionCallback = new LocalCertificateSelectionCallback(this.SelectClientCertificate);
        // Limits the handshake to TLS 1.0, 1.1 and 1.2.
        webSocket.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
      }
      return webSocket;
    }

    /// <summary>
    /// Accepts the server certificate only when the platform reports no policy errors for name,
    /// chain or availability.
    /// </summary>
    private bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;

    /// <summary>
    /// Ignores the offered local certificates and issuer list and returns the stored certificate.
    /// </summary>
    private X509Certificate SelectClientCertificate(
      object sender,
      string targetHost,
      X509CertificateCollection localCertificates,
      X509Certificate remoteCertificate,
      string[] acceptableIssuers)
    {
      return this.GetClientCertificate();
    }

    /// <summary>
    /// Closes the session if there is one and keeps the finalizer from running for this object.
    /// </summary>
    public void Dispose4()
    {
      this.Dispose3(true);
      GC.SuppressFinalize(this);
    }

    protected void Dispose3(bool disposing)
    {
      // Only the first disposing call closes the session; the flag is set either way, so later
      // calls do nothing, and the session field is left as it is.
      if (!this.disposed && disposing && this.session != null)
        this.ClosePendingOperations();
      this.disposed = true;
    }

    /// <summary>
    /// Pairs one socket with its cancellation source and four handler lists. Its connected flag
    /// tracks whether it is subscribed to the socket's events, not whether the socket is connected:
    /// Subscribe sets it and Unsubscribe clears it.
    /// </summary>
    private sealed class SocketSession
    {
      private bool connected;

      EventHandler<CloseEventArgs> _closeEventHandler;
      EventHandler<ErrorEventArgs> _errorEventHandler;
      EventHandler<MessageEventArgs> _messageEventHandler;
      EventHandler _openEventHandler;
      /// <summary>
      /// Created once per session, cancelled by ClosePendingOperations and passed as the token for
      /// the reconnect delay.
      /// </summary>
      public readonly CancellationTokenSource cancelSource;
      public readonly WebSocketSharp.WebSocket Socket;

      public SocketSession(WebSocketSharp.WebSocket webSocket)
      {
          if (webSocket == null)
              throw new BosMonArgumentNullException();
          Socket = webSocket;
          this.cancelSource = new CancellationTokenSource();
      }

      public bool IsOpen() => connected;

      protected void SetOpen(bool value) => connected = value;

      /// <summary>
      /// Add-операция обработчика событий CloseEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void AddCloseHandler(EventHandler<CloseEventArgs> value)
      {
          // A lock-free add: it builds the combined delegate from a snapshot and swaps it in only
          // if the field still holds that snapshot. If another thread changed the field,
          // CompareExchange returns the newer value and the loop retries from it.
          EventHandler<CloseEventArgs> oldHandler, currentHandler = this._closeEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<CloseEventArgs> newHandler = (EventHandler<CloseEventArgs>) Delegate.Combine((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<CloseEventArgs>>(ref this._closeEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Remove-операция обработчика событий CloseEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void RemoveCloseHandler(EventHandler<CloseEventArgs> value)
      {
          // The same loop using Delegate.Remove: removing a delegate that is not in the list
          // leaves it unchanged, and removing the last one leaves null.
          EventHandler<CloseEventArgs> oldHandler, currentHandler = this._closeEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<CloseEventArgs> newHandler = (EventHandler<CloseEventArgs>) Delegate.Remove((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<CloseEventArgs>>(ref this._closeEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Add-операция обработчика событий ErrorEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void AddErrorHandler(EventHandler<ErrorEventArgs> value)
      {
          // The same compare-and-swap loop as AddCloseHandler, applied to the error list.
          EventHandler<ErrorEventArgs> oldHandler, currentHandler = this._errorEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<ErrorEventArgs> newHandler = (EventHandler<ErrorEventArgs>) Delegate.Combine((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<ErrorEventArgs>>(ref this._errorEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Remove-операция обработчика событий ErrorEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void RemoveErrorHandler(EventHandler<ErrorEventArgs> value)
      {
          // The same removal loop as RemoveCloseHandler, applied to the error list.
          EventHandler<ErrorEventArgs> oldHandler, currentHandler = this._errorEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<ErrorEventArgs> newHandler = (EventHandler<ErrorEventArgs>) Delegate.Remove((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<ErrorEventArgs>>(ref this._errorEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Add-операция обработчика событий MessageEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void AddMessageHandler(EventHandler<MessageEventArgs> value)
      {
          // The same compare-and-swap loop, applied to the message list.
          EventHandler<MessageEventArgs> oldHandler, currentHandler = this._messageEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<MessageEventArgs> newHandler = (EventHandler<MessageEventArgs>) Delegate.Combine((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._messageEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Remove-операция обработчика событий MessageEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void RemoveMessageHandler(EventHandler<MessageEventArgs> value)
      {
          // The same removal loop, applied to the message list.
          EventHandler<MessageEventArgs> oldHandler, currentHandler = this._messageEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler<MessageEventArgs> newHandler = (EventHandler<MessageEventArgs>) Delegate.Remove((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._messageEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Add-операция обработчика событий OpenEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void AddOpenHandler(EventHandler value)
      {
          // The same compare-and-swap loop, applied to the open list.
          EventHandler oldHandler, currentHandler = this._openEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler newHandler = (EventHandler) Delegate.Combine((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler>(ref this._openEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      /// <summary>
      /// Remove-операция обработчика событий OpenEvent. 
      /// Является потокобезопасной.
      /// </summary>
      public void RemoveOpenHandler(EventHandler value)
      {
          // The same removal loop, applied to the open list.
          EventHandler oldHandler, currentHandler = this._openEventHandler;
          do
          {
              oldHandler = currentHandler;
              EventHandler newHandler = (EventHandler) Delegate.Remove((Delegate) oldHandler, (Delegate) value);
              currentHandler = Interlocked.CompareExchange<EventHandler>(ref this._openEventHandler, newHandler, oldHandler);
          }
          while (currentHandler != oldHandler);
      }

      public void Subscribe()
      {
          // The guard makes a second Subscribe harmless; without it the socket would hold
          // duplicate subscriptions and relay each event twice.
          if (this.IsOpen())
              return;
          this.SetOpen(true);
          this.Socket.OnClose += new EventHandler<CloseEventArgs>(this.WebSocket_OnClose);
          this.Socket.OnError += new EventHandler<ErrorEventArgs>(this.WebSocket_OnError);
          this.Socket.OnMessage += new EventHandler<MessageEventArgs>(this.WebSocket_OnMessage);
          this.Socket.OnOpen += new EventHandler(this.WebSocket_OnOpen);
      }

      public void Unsubscribe()
      {
          // The guard makes Unsubscribe do nothing unless Subscribe ran.
          if (!this.IsOpen())
              return;
          this.SetOpen(false);
          this.Socket.OnClose -= new EventHandler<CloseEventArgs>(this.WebSocket_OnClose);
          this.Socket.OnError -= new EventHandler<ErrorEventArgs>(this.WebSocket_OnError);
          this.Socket.OnMessage -= new EventHandler<MessageEventArgs>(this.WebSocket_OnMessage);
          this.Socket.OnOpen -= new EventHandler(this.WebSocket_OnOpen);
      }

      private void WebSocket_OnOpen(object sender, EventArgs e)
      {
          // Reading the field once into a local avoids invoking null if a concurrent removal
          // empties the list between the test and the call. Passing this as sender is what
          // OnSocketClose casts back.
          var handler = this._openEventHandler;
          handler?.Invoke(this, e);
      }

      private void WebSocket_OnMessage(object sender, MessageEventArgs e)
      {
          var handler = this._messageEventHandler;
          handler?.Invoke(this, e);
      }

      private void WebSocket_OnError(object sender, ErrorEventArgs e)
      {
          var handler = this._errorEventHandler;
          handler?.Invoke(this, e);
      }

      private void WebSocket_OnClose(object sender, CloseEventArgs e)
      {
          // This relay feeds OnSocketClose, which decides whether to reconnect.
          var handler = this._closeEventHandler;
          handler?.Invoke(this, e);
      }
    }
}
