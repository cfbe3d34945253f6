/*
 * Connects to a websocket whose URL and options come from a RangeAlarmSettingsTemplate, reports
 * the channel as Connecting, Connected or Disconnected, and turns text messages that carry a given
 * JSON key into telegrams handed to telegramHandler. Open builds a SocketSession that relays the
 * WebSocket's events to handlers on this class, starts a range alarm handler when enabled, and
 * starts an asynchronous connect; Close undoes these steps under the same lock. When the socket
 * closes and its session still allows reconnecting, a delayed task reconnects the same socket
 * after 60 s; Close turns that flag off and cancels the session's token. While connected, an
 * InactivityWatchdog closes the socket once no message has arrived within the configured timeout
 * plus 30 s, which leads into the same close and reconnect path.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using PelneNor.RangeAlarm;
using TelegramNetIO.InChannel;
using WebSocketSharp;
using MessageEventArgs = WebSocketSharp.MessageEventArgs;

/// <summary>
/// This is an input channel backed by a websocket. It reports Connecting, Connected and
/// Disconnected states and forwards each decoded telegram to telegramHandler. Open and Close
/// are serialized through _syncObj.
/// </summary>
sealed class TelegramSocketInput : TelegramSourceBase, IConnectionController, IDisposable
{
    /// <summary>
    /// Returned by OnClientCertificateSelection during each TLS handshake; stays null until
    /// SetClientCertificate is called.
    /// </summary>
    X509Certificate _clientCertificate;
    /// <summary>
    /// Set by Dispose(bool) so that a second Dispose does not close the socket again.
    /// </summary>
    bool _disposed;
    /// <summary>
    /// Read by Open, new_WebSocket and the identity properties; the socket URL and options are
    /// taken from it only when Open builds a socket.
    /// </summary>
    RangeAlarmSettingsTemplate _configuration;
    /// <summary>
    /// Non-null only between an Open with range alarms enabled and the next Close.
    /// </summary>
    IRangeAlarmHandler _rangeAlarmHandler;
    /// <summary>
    /// Current session; null means closed. Open and Close test and set it under _syncObj, while the
    /// event handlers read it without the lock.
    /// </summary>
    SocketSession _webSocketContext;
    /// <summary>
    /// Created in WebSocket_OnOpen and stopped and cleared in WebSocket_OnClose, so each connected
    /// period has its own watchdog.
    /// </summary>
    InactivityWatchdog _watchdog;
    /// <summary>
    /// Lock shared by Open, Close and the reconnect step of WebSocket_Expire, so a reconnect cannot
    /// interleave with a Close.
    /// </summary>
    readonly object _syncObj = new object();

    /// <summary>
    /// Only stores the configuration; no socket exists until Open runs.
    /// </summary>
    public TelegramSocketInput(TelegramBridge network, RangeAlarmSettingsTemplate configuration)
        : base(network)
    {
        _configuration = configuration;
    }

    public RangeAlarmSettingsTemplate GetSettings()
    {
        return _configuration;
    }

    /// <summary>
    /// Replacing the template does not touch an open session, because the socket was built from the
    /// earlier template.
    /// </summary>
    protected void SetSettings(RangeAlarmSettingsTemplate value)
    {
        _configuration = value;
    }

    #region IConnectionController
    /// <summary>
    /// Hands out the same template that GetSettings returns, seen as a ConfigItem.
    /// </summary>
    ConfigItem IConnectionController.GetConfiguration()
    {
        return this.GetSettings();
    }

    #region ManagableComponent
    /// <summary>
    /// The enabled state lives in the configuration, and Open checks it before doing anything.
    /// </summary>
    public override bool GetEnabled()
    {
        return _configuration.GetEnabled();
    }

    protected override void SetEnabled(bool value)
    {
        _configuration.SetEnabled(value);
    }

    /// <summary>
    /// Id and MonitoredSourceId both return the configuration uid, the same uid passed to the range
    /// alarm handler and to JsonTelegramFactory.
    /// </summary>
    public override int Id
    {
        get { return _configuration.GetUid(); }
    }

    public override string SourceDescription
    {
        // Combines the configuration label with a fixed table string.
        get { return _configuration.GetLabel() + StringTable.Get(757342459); }
    }

    public override string Description
    {
        get { return _configuration.GetLabel(); }
    }

    public override BosMon.Data.ITelegramInputProvider Provider
    {
        // The provider comes from the bridge handed to the base constructor.
        get { return base.GetBridge().GetManagedInputProvider(); }
    }

    public override string MonitoredSourceGroupName
    {
        get { return StringTable.Get(757342419); }
    }

    public override int MonitoredSourceId
    {
        get { return _configuration.GetUid(); }
    }

    public override string MonitoredSourceName
    {
        get { return _configuration.GetLabel(); }
    }
    #endregion
    #endregion

    public X509Certificate GetClientCertificate()
    {
        return _clientCertificate;
    }

    public void SetClientCertificate(X509Certificate value)
    {
        _clientCertificate = value;

        // The socket collection is updated only while a session exists. The stored certificate is
        // also what OnClientCertificateSelection returns during the TLS handshake.
        if (_webSocketContext != null)
        {
            // Replaces any certificates the socket already had with a collection holding only this
            // one.
            _webSocketContext.Socket.SslConfiguration.ClientCertificates = new X509CertificateCollection(new X509Certificate[] { value });
        }
    }

    /// <summary>
    /// The enabled check runs outside the lock, and the null check inside it keeps two concurrent
    /// Open calls from building two sessions.
    /// </summary>
    public override void Open()
    {
        if (this.GetEnabled())
        {
            lock (_syncObj)
            {
                // A second Open while a session exists does nothing. Close must run first to
                // clear the session.
                if (_webSocketContext == null)
                {
                    // Opens the websocket
                    _webSocketContext = new SocketSession(new_WebSocket(_configuration));

                    // Subscribe attaches the session to the socket's events and sets the reconnect
                    // flag, which is what later allows WebSocket_OnClose to schedule reconnects
                    // for this session.
                    _webSocketContext.Subscribe();
                    // The handlers are attached before WebSocket_Open starts the connect, so the
                    // first open, message, error or close event already reaches this class.
                    _webSocketContext.AddOpenHandler(new EventHandler(WebSocket_OnOpen));
                    _webSocketContext.AddMessageHandler(new EventHandler<MessageEventArgs>(WebSocket_OnMessage));
                    _webSocketContext.AddCloseHandler(new EventHandler<CloseEventArgs>(WebSocket_OnClose));
                    _webSocketContext.AddErrorHandler(new EventHandler<ErrorEventArgs>(WebSocket_OnError));

                    // A range alarm handler exists only while the channel is open with range
                    // alarms enabled. Close stops it and clears it.
                    if (_configuration.GetRangeAlarmConfig().Enabled)
                    {
                        // The configuration uid is passed as both of the first two arguments.
                        _rangeAlarmHandler = RangeAlarmManager.CreateHandler(_configuration.GetUid(), _configuration.GetUid(), _configuration.GetRangeAlarmConfig());
                        _rangeAlarmHandler.Start();
                    }

                    // Open
                    WebSocket_Open();
                }
            }
        }
    }

    /// <summary>
    /// Runs when the watchdog expires. Closing the socket raises OnClose, which reports
    /// Disconnected and, while the reconnect flag is still set, schedules a reconnect. The field is
    /// read without the lock, which is why the null-conditional access is used.
    /// </summary>
    void _watchdog_run(object sender, EventArgs e)
    {
        BosMonLog.WriteLine(LogSeverity.INFORMATION, StringTable.Get(757350392), StringTable.Get(757341960), StringTable.Get(757342198));

        _webSocketContext?.Socket?.Close();
    }

    /// <summary>
    /// With no session Close does nothing, so it can be called more than once.
    /// </summary>
    public override void Close()
    {
        lock (_syncObj)
        {
            if (_webSocketContext != null)
            {
                // This runs first and turns the reconnect flag off and cancels the token before
                // the socket closes. Any close event raised while the handlers are still attached
                // then schedules no reconnect, and a WebSocket_Expire still waiting on its delay
                // is woken and returns.
                WebSocket_Close();

                // The range alarm handler is stopped before the session is dropped, so Open can
                // create a new one.
                if (_rangeAlarmHandler != null)
                {
                    _rangeAlarmHandler.Stop();
                    _rangeAlarmHandler = null;
                }

                // Close the WebSocket
                _webSocketContext.RemoveOpenHandler(new EventHandler(WebSocket_OnOpen));
                _webSocketContext.RemoveMessageHandler(new EventHandler<MessageEventArgs>(WebSocket_OnMessage));
                _webSocketContext.RemoveCloseHandler(new EventHandler<CloseEventArgs>(WebSocket_OnClose));
                _webSocketContext.RemoveErrorHandler(new EventHandler<ErrorEventArgs>(WebSocket_OnError));

                // Detaches the session from the socket's events and clears the reconnect flag
                // again.
                _webSocketContext.Unsubscribe();

                // The socket was disposed in WebSocket_Close, so the next Open must build a new
                // socket and session instead of reusing this one.
                _webSocketContext = null;
            }
        }
    }

    /// <summary>
    /// Opens the websocket asynchronously.
    /// </summary>
    void WebSocket_Open()
    {
        // Connecting is reported before ConnectAsync, which returns at once; the result arrives
        // later as Connected from WebSocket_OnOpen or as Disconnected from the error or close
        // handler.
        WebSocket_PrepareReconnect();

        BosMonLog.WriteLine(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757342166), string.Format(StringTable.Get(757342148), _webSocketContext.Socket.Url));

        _webSocketContext.Socket.ConnectAsync();
    }

    void WebSocket_PrepareReconnect()
    {
        RaiseChannelStateChanged(this, InChannelState.Connecting);
    }

    /// <summary>
    /// Needs a non-null _webSocketContext; Close and Dispose both check this before calling. The
    /// order is flag off, cancel, close, dispose.
    /// </summary>
    void WebSocket_Close()
    {
        _webSocketContext.SetShouldReconnect(false);

        // Cancelling wakes any WebSocket_Expire waiting on this session's token, and it then logs
        // and returns without reconnecting.
        _webSocketContext.cancellation.Cancel();

        _webSocketContext.Socket.Close();
        ((IDisposable)_webSocketContext.Socket).Dispose();
    }

    /// <summary>
    /// Reports that a reconnect attempt is starting.
    /// </summary>
    void WebSocket_Reconnect()
    {
        RaiseChannelStateChanged(this, InChannelState.Connecting);
    }

    void WebSocket_OnConnected()
    {
        RaiseChannelStateChanged(this, InChannelState.Connected);
    }

    /// <summary>
    /// Reports Disconnected with the error's message but schedules no reconnect itself; reconnects
    /// are scheduled only from WebSocket_OnClose. Exceptions are logged instead of being passed
    /// back to the socket that raised the event.
    /// </summary>
    void WebSocket_OnError(object sender, ErrorEventArgs args)
    {
        try
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757349827), string.Format(StringTable.Get(757342141), args.Exception));

            WebSocket_OnTerminate(args.Message);
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.ERROR, StringTable.Get(757350392), StringTable.Get(757342097), e);
        }
    }

    void WebSocket_OnClose(object sender, CloseEventArgs args)
    {
        try
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757342089), StringTable.Get(757341301));

            // The sender is the SocketSession, because the session raises the relayed events with
            // itself as sender and not the WebSocket.
            var webSocketContext = (SocketSession)sender;

            // The handler is removed and the watchdog stopped, so the closed socket cannot trigger
            // another close; the next WebSocket_OnOpen creates a new watchdog.
            if (_watchdog != null)
            {
                _watchdog.RemoveTimeoutHandler(new EventHandler<EventArgs>(_watchdog_run));
                _watchdog.Stop();
                _watchdog = null;
            }

            WebSocket_OnTerminate();

            if (webSocketContext.ShouldReconnect())
            {
                // The session and its token are captured here, so the delayed reconnect acts on
                // the session that closed, even if Close later clears or replaces
                // _webSocketContext. The delay of 60000 ms means one reconnect attempt per minute
                // after each drop.
                WebSocket_Expire(60000, webSocketContext, webSocketContext.cancellation.Token);
            }
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.ERROR, StringTable.Get(757350392), StringTable.Get(757341282), e);
            return;
        }
    }

    /// <summary>
    /// Reports Connecting with a retry message at once, then waits expiredTime ms. Example: a drop
    /// at time t gives Connecting at t and ConnectAsync at t + 60000 ms, unless the session's token
    /// is cancelled first. Being async void, it returns to WebSocket_OnClose at the first await.
    /// </summary>
    async void WebSocket_Expire(int expiredTime, SocketSession webSocketContext, CancellationToken cancellationToken)
    {
        WebSocket_TryExpired(StringTable.Get(757342640));

        try
        {
            await Task.Delay(expiredTime, cancellationToken).ConfigureAwait(false);
        }
        catch (TaskCanceledException e)
        {
            // Cancellation here comes from WebSocket_Close on this same session.
            BosMonLog.WriteException(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757342015), e);
            return;
        }

        // The delay continues on a thread-pool thread because of ConfigureAwait(false). The flag
        // is therefore checked again under the same lock Close takes, since Close may have
        // cleared it while the delay was running.
        lock (_syncObj)
        {
            if (webSocketContext.ShouldReconnect())
            {
                // Reports Connecting, then reconnects the same WebSocket object; the session's
                // subscriptions are still attached, so the open, message and close handling
                // repeats as before.
                WebSocket_Reconnect();
                webSocketContext.Socket.ConnectAsync();
            }
        }
    }

    /// <summary>
    /// Runs on each successful connect, reconnects included.
    /// </summary>
    void WebSocket_OnOpen(object sender, EventArgs eventArgs)
    {
        try
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757341274), StringTable.Get(757341274));

            // Start the watchdog
            _watchdog = new InactivityWatchdog(_webSocketContext.Socket, _configuration.GetTimeoutMs() + 30000);
            _watchdog.AddTimeoutHandler(new EventHandler<EventArgs>(_watchdog_run));
            _watchdog.Start(null);

            // Connected is reported only after the watchdog is running; if the watchdog setup
            // throws, the exception is logged and Connected is not reported.
            WebSocket_OnConnected();
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.ERROR, StringTable.Get(757350392), StringTable.Get(757341253), e);
            return;
        }
    }

    /// <summary>
    /// Drops non-text frames, empty strings and JSON objects without the key. Any exception from
    /// parsing or conversion is logged, so one bad message does not stop later ones.
    /// </summary>
    void WebSocket_OnMessage(object sender, MessageEventArgs args)
    {
        try
        {
            BosMonLog.WriteLine(LogSeverity.DEBUG, StringTable.Get(757350392), StringTable.Get(757341244), string.Format(StringTable.Get(757341226), args.IsText));

            // Websocket Server sends Text data only
            if (args.IsText)
            {
                if (args.Data.Length > 0) // No need for JSON packages with zero fields
                {
                    JsonObject jo = SimpleJson.DeserializeObject<JsonObject>(args.Data);
                    if (jo.ContainsKey(StringTable.Get(757350128)))
                    {
                        ITelegram tlg;
                        // A message that fails to convert is dropped silently. Only telegrams that
                        // convert successfully reach telegramHandler.
                        if (JsonTelegramFactory.TryFromJson(jo, _configuration.GetUid(), out tlg, null, null, false))
                        {
                            // The handler runs on the thread that raised the socket's message
                            // event; telegramHandler is null when nothing has subscribed.
                            telegramHandler?.Invoke(this, new TelegramEventArgs2(tlg));
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            BosMonLog.WriteException(LogSeverity.ERROR, StringTable.Get(757350392), StringTable.Get(757341210), e);
        }
    }

    /// <summary>
    /// Builds the URL from a prefix chosen by GetSoundEnabled, the stored text, a fixed separator,
    /// the timeout in seconds, a segment for the kind with the host name, the timeout in ms, and
    /// optional parts. Any kind other than JSON or BINARY throws BosMonIOException.
    /// </summary>
    private WebSocket new_WebSocket(RangeAlarmSettingsTemplate configuration)
    {
        string URLmsg = configuration.GetStoredText() + StringTable.Get(757347370) + configuration.GetTimeoutSeconds().ToString();
        string W_s = configuration.GetSoundEnabled() ? StringTable.Get(757341408) : StringTable.Get(757341428);
        string W_p = configuration.GetSoundEnabled() ? StringTable.Get(757347387) : StringTable.Get(757347405);

        switch (configuration.GetKind())
        {
            case ConfigItem.ItemKind.JSON:     URLmsg += StringTable.Get(757342338) + configuration.GetHostName() + StringTable.Get(757345259); break;
            case ConfigItem.ItemKind.BINARY:   URLmsg += StringTable.Get(757342581) + configuration.GetHostName() + StringTable.Get(757341421); break;
            default: throw new BosMonIOException(StringTable.Get(757342559));
        }

        URLmsg += string.Format(StringTable.Get(757341404), _configuration.GetTimeoutMs());

        if (configuration.GetLogChanges() == true)
        {
            URLmsg += StringTable.Get(757341369);
        }

        // A positive threshold takes precedence over the load mode. A load mode that is not listed
        // in the switch adds nothing.
        if (configuration.GetLoadEnabled() == true)
        {
            if (configuration.GetThreshold() > 0)
            {
                URLmsg += StringTable.Get(757342393) + (Misc.ConvertToUnixTimestampMilli(configuration.GetThreshold(), false) + 1).ToString(); // Header doesnt accept extra milliseconds
            }
            else
            {
                switch (configuration.GetLoadMode())
                {
                    case RangeAlarmSettingsTemplate.LOAD_MODES.ALL:     URLmsg += StringTable.Get(757342375); break;
                    case RangeAlarmSettingsTemplate.LOAD_MODES.LINES:   URLmsg += StringTable.Get(757342358) + configuration.GetLowerLimit(); break;
                    // Example: an upper limit of 3 subtracts 3 × 36,000,000,000 ticks, which is
                    // three hours, from the current local time before Misc converts the result.
                    case RangeAlarmSettingsTemplate.LOAD_MODES.HOURS:   URLmsg += StringTable.Get(757342393) + Misc.ConvertToUnixTimestampMilli(DateTime.Now.Ticks - configuration.GetUpperLimit() * TimeSpan.TicksPerHour, false); break;
                }
            }
        }

        WebSocket W_t = new WebSocket(W_s + URLmsg);

        // With EmitOnPing set, ping frames also raise OnMessage, so the watchdog counts pings as
        // activity, and WebSocket_OnMessage sees them as non-text and drops them.
        W_t.EmitOnPing = true;

        // The proxy is looked up for a URI built with W_p in place of W_s, together with the same
        // stored text, separator and seconds. When the system proxy has no credentials, the
        // null-conditional leaves credential null and the proxy is set without a user name or
        // password.
        if (configuration.GetAlertsEnabled() == true)
        {
            var myWebProxy = WebRequest.GetSystemWebProxy();

            NetworkCredential credential = myWebProxy.Credentials?.GetCredential(new Uri(W_p + configuration.GetStoredText() + StringTable.Get(757347370) + configuration.GetTimeoutSeconds()), string.Empty);

            if (credential != null)
            {
                W_t.SetProxy(myWebProxy.GetProxy(new Uri(W_p + configuration.GetStoredText() + StringTable.Get(757347370) + configuration.GetTimeoutSeconds())).ToString(), credential.UserName, credential.Password);
            }
            else
            {
                W_t.SetProxy(myWebProxy.GetProxy(new Uri(W_p + configuration.GetStoredText() + StringTable.Get(757347370) + configuration.GetTimeoutSeconds())).ToString(), null, null);
            }
        }

        if (configuration.GetPopupEnabled() == true)
        {
            // GetAlarmLabel and GetSecretValue are passed as the user name and the password.
            W_t.SetCredentials(configuration.GetAlarmLabel(), configuration.GetSecretValue(), true); // Preemptive authentication
        }

        // The TLS callbacks and protocols are set only when GetSoundEnabled is true, the same flag
        // that chose the two prefixes.
        if (configuration.GetSoundEnabled())
        {
            W_t.SslConfiguration.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(OnValidateServerCertificate);
            W_t.SslConfiguration.ClientCertificateSelectionCallback = new LocalCertificateSelectionCallback(OnClientCertificateSelection);
            W_t.SslConfiguration.EnabledSslProtocols = SslProtocols.Tls | SslProtocols.Tls11 | SslProtocols.Tls12;
        }

        return W_t;
    }

    void delete_WebSocket(WebSocket t)
    {
        ((IDisposable)t).Dispose();
    }

    /// <summary>
    /// Accepts the server certificate only when the platform reported no policy errors.
    /// </summary>
    private bool OnValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
    {
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Ignores the offered collection and returns what SetClientCertificate last stored. Because
    /// the value is read at handshake time, a change takes effect on the next connect.
    /// </summary>
    private X509Certificate OnClientCertificateSelection(object sender, string targetHost, X509CertificateCollection localCertificates, X509Certificate remoteCertificate, string[] acceptableIssuers)
    {
        return GetClientCertificate();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Once _disposed is set, further calls do nothing.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (!this._disposed)
        {
            // Dispose closes the socket without detaching handlers or stopping the range alarm
            // handler. Those steps belong to Close.
            if (disposing && _webSocketContext != null)
            {
                WebSocket_Close();
            }
        }
        this._disposed = true;
    }

    /// <summary>
    /// Reports that the connection will be retried after a delay.
    /// </summary>
    void WebSocket_TryExpired(string errorMessage)
    {
        // The message is built from table strings, the configuration label and errorMessage.
        RaiseChannelStateChanged(this, InChannelState.Connecting, StringTable.Get(757342522) + _configuration.GetLabel() + StringTable.Get(757342472) + errorMessage + StringTable.Get(757342708));
    }

    /// <summary>
    /// Reports that the connection is terminated.
    /// </summary>
    void WebSocket_OnTerminate()
    {
        RaiseChannelStateChanged(this, InChannelState.Disconnected);
    }

    /// <summary>
    /// Reports that the connection is terminated with an error message.
    /// </summary>
    void WebSocket_OnTerminate(string errorMessage)
    {
        RaiseChannelStateChanged(this, InChannelState.Disconnected, errorMessage);
    }

    /// <summary>
    /// Records the time of the last message on the socket. Each time its BackgroundWorkerTask runs,
    /// it either raises the expiration handlers or sets Timeout to the time left in the window.
    /// </summary>
    private sealed class InactivityWatchdog : BackgroundWorkerTask
    {
        public readonly WebSocket Socket;
        EventHandler<EventArgs> _OnExpiration;
        // Timestamp
        Int64 timestamp;  // UTC milliseconds
        Int64 expirationTimeout;

        public InactivityWatchdog(WebSocket webSocket, Int32 expiration_ms)
        {
            // Store expiration milliseconds
            expirationTimeout = expiration_ms;
            // Timeout starts as the full window and Task later shortens it to the time remaining.
            Timeout = expiration_ms;

            // Get webSocket
            Socket = webSocket ?? throw new BosMonArgumentNullException(StringTable.Get(757341976));

            // Attach OnMessage
            Socket.OnMessage += new EventHandler<MessageEventArgs>(WebSocket_OnMessage);
        }

        /// <summary>
        /// Lock-free add: it combines the handler into the current delegate and publishes the
        /// result with CompareExchange only if no other thread changed the field in the meantime,
        /// retrying otherwise. SocketSession uses the same pattern for its four events.
        /// </summary>
        public void AddTimeoutHandler(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> Old__OnExpiration = this._OnExpiration;
            EventHandler<EventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnExpiration;
                EventHandler<EventArgs> New___OnExpiration = (EventHandler<EventArgs>)Delegate.Combine(RetEvent, handler);
                Old__OnExpiration = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this._OnExpiration, New___OnExpiration, RetEvent);
            } while (Old__OnExpiration != RetEvent);
        }

        public void RemoveTimeoutHandler(EventHandler<EventArgs> handler)
        {
            EventHandler<EventArgs> Old__OnExpiration = this._OnExpiration;
            EventHandler<EventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnExpiration;
                EventHandler<EventArgs> New___OnExpiration = (EventHandler<EventArgs>)Delegate.Remove(RetEvent, handler);
                Old__OnExpiration = Interlocked.CompareExchange<EventHandler<EventArgs>>(ref this._OnExpiration, New___OnExpiration, RetEvent);
            } while (Old__OnExpiration != RetEvent);
        }

        private long getUnixTimestamp()
        {
            // Ticks divided by TicksPerMillisecond gives milliseconds since DateTime.MinValue in
            // UTC. Both the stored timestamp and the comparison use this method, so they share one
            // scale.
            return (DateTime.UtcNow.Ticks / TimeSpan.TicksPerMillisecond); //milliseconds!!
        }

        private void WebSocket_OnMessage(object sender, MessageEventArgs e)
        {
            timestamp = getUnixTimestamp();
        }

        /// <summary>
        /// Acts only when initialCall is true. Example: a window of 60000 and a last message at T,
        /// checked at T+20000, is not expired, so Timeout becomes 40000 and taskCompleted false.
        /// Checked at T+61000, it is expired, the handlers fire and taskCompleted becomes true.
        /// </summary>
        protected override void Task(bool initialCall, Object state, ref bool taskCompleted)
        {
            if (initialCall == true)
            {
                if (timestamp < getUnixTimestamp() - expirationTimeout)
                {
                    if (_OnExpiration != null)
                    {
                        _OnExpiration(this, EventArgs.Empty);
                    }

                    taskCompleted = true;
                }
                else
                {
                    Timeout = (Int32)((timestamp + expirationTimeout) - getUnixTimestamp());
                    taskCompleted = false;
                }
            }
        }
    }

    /// <summary>
    /// Wraps one WebSocket for its whole life. It relays the socket's four events to its own
    /// handler lists with itself as sender, and holds that socket's reconnect flag and cancellation
    /// source.
    /// </summary>
    private sealed class SocketSession
    {
        bool _subscribed;
        /// <summary>
        /// Returned by ShouldReconnect; Subscribe sets it and Unsubscribe and WebSocket_Close clear
        /// it.
        /// </summary>
        bool _IsReconnecting;
        public readonly WebSocket Socket;
        EventHandler<CloseEventArgs> _OnCloseEvent;
        EventHandler<ErrorEventArgs> _OnErrorEvent;
        EventHandler<MessageEventArgs> _OnMessageEvent;
        EventHandler _OnOpenEvent;
        /// <summary>
        /// Cancelled by WebSocket_Close; each Open creates a new session and so a new source.
        /// </summary>
        public readonly CancellationTokenSource cancellation = new CancellationTokenSource();

        public SocketSession(WebSocket webSocket)
        {
            Socket = webSocket ?? throw new BosMonArgumentNullException();
        }

        public bool IsSubscribed()
        {
            return _subscribed;
        }

        protected void SetSubscribed(bool value)
        {
            _subscribed = value;
        }

        public bool ShouldReconnect()
        {
            return _IsReconnecting;
        }

        public void SetShouldReconnect(bool value)
        {
            _IsReconnecting = value;
        }

        public void AddCloseHandler(EventHandler<CloseEventArgs> value)
        {
            EventHandler<CloseEventArgs> Old__OnCloseEvent = this._OnCloseEvent;
            EventHandler<CloseEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnCloseEvent;
                EventHandler<CloseEventArgs> New___OnCloseEvent = (EventHandler<CloseEventArgs>)Delegate.Combine(RetEvent, value);
                Old__OnCloseEvent = Interlocked.CompareExchange<EventHandler<CloseEventArgs>>(ref this._OnCloseEvent, New___OnCloseEvent, RetEvent);
            } while (Old__OnCloseEvent != RetEvent);
        }

        public void RemoveCloseHandler(EventHandler<CloseEventArgs> value)
        {
            EventHandler<CloseEventArgs> Old__OnCloseEvent = this._OnCloseEvent;
            EventHandler<CloseEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnCloseEvent;
                EventHandler<CloseEventArgs> New___OnCloseEvent = (EventHandler<CloseEventArgs>)Delegate.Remove(RetEvent, value);
                Old__OnCloseEvent = Interlocked.CompareExchange<EventHandler<CloseEventArgs>>(ref this._OnCloseEvent, New___OnCloseEvent, RetEvent);
            } while (Old__OnCloseEvent != RetEvent);
        }

        public void AddErrorHandler(EventHandler<ErrorEventArgs> value)
        {
            EventHandler<ErrorEventArgs> Old__OnErrorEvent = this._OnErrorEvent;
            EventHandler<ErrorEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnErrorEvent;
                EventHandler<ErrorEventArgs> New___OnErrorEvent = (EventHandler<ErrorEventArgs>)Delegate.Combine(RetEvent, value);
                Old__OnErrorEvent = Interlocked.CompareExchange<EventHandler<ErrorEventArgs>>(ref this._OnErrorEvent, New___OnErrorEvent, RetEvent);
            } while (Old__OnErrorEvent != RetEvent);
        }

        public void RemoveErrorHandler(EventHandler<ErrorEventArgs> value)
        {
            EventHandler<ErrorEventArgs> Old__OnErrorEvent = this._OnErrorEvent;
            EventHandler<ErrorEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnErrorEvent;
                EventHandler<ErrorEventArgs> New___OnErrorEvent = (EventHandler<ErrorEventArgs>)Delegate.Remove(RetEvent, value);
                Old__OnErrorEvent = Interlocked.CompareExchange<EventHandler<ErrorEventArgs>>(ref this._OnErrorEvent, New___OnErrorEvent, RetEvent);
            } while (Old__OnErrorEvent != RetEvent);
        }

        public void AddMessageHandler(EventHandler<MessageEventArgs> value)
        {
            EventHandler<MessageEventArgs> Old__OnMessageEvent = this._OnMessageEvent;
            EventHandler<MessageEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnMessageEvent;
                EventHandler<MessageEventArgs> New___OnMessageEvent = (EventHandler<MessageEventArgs>)Delegate.Combine(RetEvent, value);
                Old__OnMessageEvent = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._OnMessageEvent, New___OnMessageEvent, RetEvent);
            } while (Old__OnMessageEvent != RetEvent);
        }

        public void RemoveMessageHandler(EventHandler<MessageEventArgs> value)
        {
            EventHandler<MessageEventArgs> Old__OnMessageEvent = this._OnMessageEvent;
            EventHandler<MessageEventArgs> RetEvent;
            do
            {
                RetEvent = Old__OnMessageEvent;
                EventHandler<MessageEventArgs> New___OnMessageEvent = (EventHandler<MessageEventArgs>)Delegate.Remove(RetEvent, value);
                Old__OnMessageEvent = Interlocked.CompareExchange<EventHandler<MessageEventArgs>>(ref this._OnMessageEvent, New___OnMessageEvent, RetEvent);
            } while (Old__OnMessageEvent != RetEvent);
        }

        public void AddOpenHandler(EventHandler value)
        {
            EventHandler Old__OnOpenEvent = this._OnOpenEvent;
            EventHandler RetEvent;
            do
            {
                RetEvent = Old__OnOpenEvent;
                EventHandler New___OnOpenEvent = (EventHandler)Delegate.Combine(RetEvent, value);
                Old__OnOpenEvent = Interlocked.CompareExchange<EventHandler>(ref this._OnOpenEvent, New___OnOpenEvent, RetEvent);
            } while (Old__OnOpenEvent != RetEvent);
        }

        public void RemoveOpenHandler(EventHandler value)
        {
            EventHandler Old__OnOpenEvent = this._OnOpenEvent;
            EventHandler RetEvent;
            do
            {
                RetEvent = Old__OnOpenEvent;
                EventHandler New___OnOpenEvent = (EventHandler)Delegate.Remove(RetEvent, value);
                Old__OnOpenEvent = Interlocked.CompareExchange<EventHandler>(ref this._OnOpenEvent, New___OnOpenEvent, RetEvent);
            } while (Old__OnOpenEvent != RetEvent);
        }

        /// <summary>
        /// Subscribe websocket events
        /// </summary>
        public void Subscribe()
        {
            // The subscribed flag makes repeated calls attach the socket handlers only once.
            if (IsSubscribed() == false)
            {
                SetSubscribed(true);
                SetShouldReconnect(true);
                Socket.OnClose += WebSocket_OnClose;
                Socket.OnError += WebSocket_OnError;
                Socket.OnMessage += WebSocket_OnMessage;
                Socket.OnOpen += WebSocket_OnOpen;
            }
        }

        /// <summary>
        /// Unsubscribe websocket events
        /// </summary>
        public void Unsubscribe()
        {
            // Does nothing unless Subscribe ran, so Close can call it without checking first.
            if (IsSubscribed() == true)
            {
                SetSubscribed(false);
                SetShouldReconnect(false);
                Socket.OnClose -= WebSocket_OnClose;
                Socket.OnError -= WebSocket_OnError;
                Socket.OnMessage -= WebSocket_OnMessage;
                Socket.OnOpen -= WebSocket_OnOpen;
            }
        }

        /// <summary>
        /// Raises the relayed event with the session as sender, which is what WebSocket_OnClose
        /// relies on when it casts the sender.
        /// </summary>
        private void WebSocket_OnOpen(object sender, EventArgs e)
        {
            if (_OnOpenEvent != null)
            {
                _OnOpenEvent(this, e);
            }
        }

        void WebSocket_OnMessage(object sender, MessageEventArgs e)
        {
            if (_OnMessageEvent != null)
            {
                _OnMessageEvent(this, e);
            }
        }

        void WebSocket_OnError(object sender, ErrorEventArgs e)
        {
            if (_OnErrorEvent != null)
            {
                _OnErrorEvent(this, e);
            }
        }

        void WebSocket_OnClose(object sender, CloseEventArgs e)
        {
            if (_OnCloseEvent != null)
            {
                _OnCloseEvent(this, e);
            }
        }
    }
}
