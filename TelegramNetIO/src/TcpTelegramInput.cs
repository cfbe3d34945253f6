/*
 * Receives telegrams from a remote server over TCP, parses its tab-separated records and passes
 * them into the telegram pipeline. Base-channel callbacks drive the lifecycle. OnStopped creates
 * the repetition, grouping and range-alarm handlers, and OnPrepareConnection resets per-connection
 * state and backs off between attempts. OnConnected and OnDisconnected hook the shared timer and
 * the grouping event, and OnClosed takes the handlers down. OnDataReceived buffers partial
 * records, treats the first record as a banner, answers a login prompt, and filters each telegram
 * through a timestamp-based duplicate cache in the settings before routing it. A timer callback
 * closes connections that stay silent before the banner and sends PING after idle periods.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Globalization;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;

internal sealed class TcpTelegramInput : TcpChannel, IConnectionController
{
    /// <summary>
    /// Per-connection state, recreated in OnPrepareConnection and shared between the receive path
    /// and the timer callback, which gets it as its state object.
    /// </summary>
    public sealed class ConnectionState
    {
        /// <summary>
        /// True until the first non-empty record arrives; selects which timeout OnTimedWaitEndEvent
        /// applies.
        /// </summary>
        public bool AwaitingBanner;
        /// <summary>
        /// Cleared by the first record after the banner or by answering the "&gt;\r\n" prompt;
        /// while set, a trailing prompt triggers the login reply.
        /// </summary>
        public bool AwaitingLogin;
        /// <summary>
        /// DateTime ticks of the last received data or sent PING; it is 0 until the first read, so
        /// a connection that has sent nothing counts as idle.
        /// </summary>
        public long LastActivityTicks;
        public System.IO.Stream ConnectionStream;
        /// <summary>
        /// Unterminated tail of the previous read, prepended to the next one.
        /// </summary>
        public string PendingText = string.Empty;
        /// <summary>
        /// Last record with fewer than six fields, reported as the reason on disconnect.
        /// </summary>
        public string LastNotice = string.Empty;
        /// <summary>
        /// Set by CloseConnection so a back-off wait in OnPrepareConnection ends early.
        /// </summary>
        public readonly System.Threading.AutoResetEvent DataReady = new System.Threading.AutoResetEvent(false);
    }

    private DemodSettingsTemplate settings;
    protected ConnectionState connection;
    /// <summary>
    /// Attempts since the last stop: incremented in OnConnecting, reset in OnStopped, and used to
    /// choose the back-off delay.
    /// </summary>
    private int connectCount;

    /// <summary>
    /// Repeat handling
    /// </summary>
    private PelneNor.RepeatitionHandling.IPocsagRepeatitionHandler repeatelegramninghandler;
    private PelneNor.TelegramGrouping.ITelegramGroupingHandler repeatelegramgroupinghandler;
    private PelneNor.RangeAlarm.IRangeAlarmHandler rangeAlarmHandler;
    private PelneNor.PelneNorPlugin demodPlugin;

    public TcpTelegramInput(TelegramBridge bridge, DemodSettingsTemplate settings)
        : base(bridge)
    {
        if (settings == null)
        {
            throw new BosMonArgumentNullException();
        }
        SetOwner(settings);
        this.settings = settings;
        // If the plugin is missing or is another type, the lookup gives null and construction
        // fails with an internal exception.
        demodPlugin = bridge.GetPluginHost().GetPlugin(StringTable.Get(757340190)) as PelneNor.PelneNorPlugin;
        if (demodPlugin == null)
        {
            throw new BosMonInternalException(StringTable.Get(757340401));
        }
    }

    /// <summary>
    /// Forwards telegrams released by the repetition handler; exceptions are logged, not passed
    /// back into the handler.
    /// </summary>
    private void OnPocsagRepeatetion(object sender, TelegramEventArgs e)
    {
        try
        {
            telegramHandler.Invoke(this, new TelegramEventArgs2(e.Telegram));
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757341567), ex);
        }
    }

    private void OnGroupingTelegram(object sender, TelegramEventArgs e)
    {
        try
        {
            if (repeatelegramninghandler != null)
            {
                // Grouped output goes on to repetition handling when that handler exists; a
                // non-POCSAG telegram makes the cast throw, which is logged below.
                repeatelegramninghandler.AddTelegram((PocsagTelegram)e.Telegram);
            }
            else
            {
                telegramHandler.Invoke(this, new TelegramEventArgs2(e.Telegram));
            }
        }
        catch (Exception ex)
        {
            BosMonLog.WriteException(LogSeverity.Error, StringTable.Get(757350392), StringTable.Get(757340378), ex);
        }
    }

    public override ConfigurationSettings GetOwner()
    {
        return base.GetOwner();
    }

    protected override void SetOwner(ConfigurationSettings owner)
    {
        base.SetOwner(owner);
        // Keeps settings in step with the owner; an owner that is not a DemodSettingsTemplate
        // throws InvalidCastException.
        settings = (DemodSettingsTemplate)owner;
    }

    public override bool GetEnabled()
    {
        return GetOwner().GetEnabled();
    }

    protected override void SetEnabled(bool enabled)
    {
        GetOwner().SetEnabled(enabled);
    }

    /// <summary>
    /// Id and MonitoredSourceId both return the owner's Uid; OnStopped also passes Id as both
    /// range-alarm ids.
    /// </summary>
    public override int Id
    {
        get { return GetOwner().GetUid(); }
    }

    public override string SourceDescription
    {
        get { return GetOwner().GetLabel() + StringTable.Get(757342459); }
    }

    public override string Description
    {
        get { return GetOwner().GetLabel(); }
    }

    public override int MonitoredSourceId
    {
        get { return GetOwner().GetUid(); }
    }

    public override string MonitoredSourceGroupName
    {
        get { return StringTable.Get(757342419); }
    }

    public override string MonitoredSourceName
    {
        get { return GetOwner().GetLabel(); }
    }

    public override ITelegramInputProvider Provider
    {
        get { return base.GetBridge().GetPollingProvider(); }
    }

    ConfigItem IConnectionController.GetConfiguration()
    {
        return GetOwner();
    }

    private void WaitForData(int timeout)
    {
        // Blocks until DataReady is set or timeout milliseconds pass; the wait result is ignored.
        connection.DataReady.WaitOne(timeout, false);
    }

    /// <summary>
    /// Duplicate cache in the settings: a watermark time plus hashes of the telegrams seen at
    /// exactly that time. An equal time adds the hash, a newer time moves the watermark and
    /// restarts the set, and an older time changes nothing.
    /// </summary>
    private void CacheTelegram(long gmTime, string telegram)
    {
        if (gmTime == settings.GetRetentionMs())
        {
            settings.GetItemIds().Add(telegram.GetHashCode());
        }
        else if (gmTime > settings.GetRetentionMs())
        {
            settings.SetRetentionMs(gmTime);
            settings.GetItemIds().Clear();
            settings.GetItemIds().Add(telegram.GetHashCode());
        }
    }

    /// <summary>
    /// Example: watermark 100 with hashes {h1}. Time 99 counts as cached, time 100 with h1 counts
    /// as cached, time 100 with h2 is new, and time 101 is new. Anything older than the newest
    /// telegram seen is treated as already seen.
    /// </summary>
    private bool IsTelegramCached(long gmTime, string telegram)
    {
        if (gmTime < settings.GetRetentionMs())
        {
            return true;
        }
        if (gmTime == settings.GetRetentionMs())
        {
            int hash = telegram.GetHashCode();
            return settings.GetItemIds().Contains(hash);
        }
        return false;
    }

    #region TCP receive processing

    protected override void OnError(Exception exception)
    {
        BosMonLog.WriteLine(LogSeverity.Error, "TelegramNetIO.InChannel",
            "OnConnectionError", "Unerwarteter Verbindungsfehler: " + exception.Message);
        if (GetStream() != null)
        {
            GetStream().Close();
        }
    }

    protected override void OnConnecting()
    {
        base.OnConnecting();
        Socket socket = GetSocket();
        // DontLinger lets a close return without waiting for unsent data to be delivered.
        socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
        ++connectCount;
        connection.ConnectionStream = GetStream();
    }

    protected override void CloseConnection()
    {
        // DataReady is set before the base close so that a WaitForData back-off in
        // OnPrepareConnection returns at once.
        connection.DataReady.Set();
        base.CloseConnection();
    }

    protected override void OnClosed()
    {
        base.OnClosed();

        if (repeatelegramgroupinghandler != null)
        {
            repeatelegramgroupinghandler.Stop();
            repeatelegramgroupinghandler = null;
        }

        if (rangeAlarmHandler != null)
        {
            rangeAlarmHandler.Stop();
            rangeAlarmHandler = null;
        }

        // Detached and dropped here; OnStopped creates a new one.
        repeatelegramninghandler.TelegramEvent -= OnPocsagRepeatetion;
        repeatelegramninghandler = null;
    }

    protected override void OnStopped()
    {
        base.OnStopped();

        // After a stop the repetition handler always exists; the grouping and range-alarm handlers
        // exist only when enabled in the settings and are started at once.
        repeatelegramninghandler = PelneNor.RepeatitionHandling.PocsagRepeatitionManager.CreateHandler();
        repeatelegramninghandler.TelegramEvent += OnPocsagRepeatetion;

        if (settings.GetTelegramGrouping().Enabled)
        {
            repeatelegramgroupinghandler = PelneNor.TelegramGrouping.TelegramGroupingManager.CreateHandler(settings.GetTelegramGrouping(), true);
            repeatelegramgroupinghandler.Start();
        }
        else
        {
            repeatelegramgroupinghandler = null;
        }

        if (settings.GetRangeAlarm().Enabled)
        {
            rangeAlarmHandler = PelneNor.RangeAlarm.RangeAlarmManager.CreateHandler(this.Id, this.Id, settings.GetRangeAlarm());
            rangeAlarmHandler.Start();
        }
        else
        {
            rangeAlarmHandler = null;
        }

        connectCount = 0;
    }

    protected override void OnConnected()
    {
        base.OnConnected();
        connection.ConnectionStream = GetStream();
        // Before the banner the timer uses the group window; if that is negative it uses the
        // telegram timeout, and if both are negative no timer is registered.
        if (settings.GetGroupWindowMs() >= 0)
        {
            TelegramBridge.SharedState.Register(new ObjectCallback(OnTimedWaitEndEvent), connection, settings.GetGroupWindowMs());
        }
        else if (settings.GetTelegramTimeoutMs() >= 0)
        {
            TelegramBridge.SharedState.Register(new ObjectCallback(OnTimedWaitEndEvent), connection, settings.GetTelegramTimeoutMs());
        }

        if (repeatelegramgroupinghandler != null)
        {
            // Subscribed on each connect and removed in OnDisconnected, so grouped output reaches
            // OnGroupingTelegram only while connected.
            repeatelegramgroupinghandler.TelegramEvent += OnGroupingTelegram;
        }
    }

    protected override void OnDisconnected()
    {
        if (repeatelegramgroupinghandler != null)
        {
            repeatelegramgroupinghandler.TelegramEvent -= OnGroupingTelegram;
        }

        // The last short record is given as the disconnect reason, unless it is empty or equals
        // one particular string-table entry.
        if (!string.IsNullOrEmpty(connection.LastNotice) && connection.LastNotice != StringTable.Get(757340325))
        {
            RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Disconnected, connection.LastNotice);
        }
        else
        {
            RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Disconnected);
        }

        TelegramBridge.SharedState.Unregister(new ObjectCallback(OnTimedWaitEndEvent));
        // With the stream cleared, a later timer callback for this state does nothing.
        connection.ConnectionStream = null;
    }

    /// <summary>
    ///     Start the connection process
    /// </summary>
    protected override void OnPrepareConnection()
    {
        base.OnPrepareConnection();
        connection = new ConnectionState();
        connection.AwaitingBanner = true;
        connection.AwaitingLogin = true;
        // Back-off: count 0, with no attempt since the last stop, connects at once. Counts 1 to 29
        // wait up to 60000 ms. Count 30 and above wait up to 5*60*1000 = 300000 ms. Each wait ends
        // early when DataReady is set.
        if (connectCount > 0)
        {
            if (connectCount < 30)
            {
                RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Connecting, StringTable.Get(757340771));
                WaitForData(60 * 1000);
                return;
            }
            RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Connecting, StringTable.Get(757340760));
            WaitForData(5 * 60 * 1000);
        }
    }

    private void OnTimedWaitEndEvent(object objectState)
    {
        ConnectionState cs = (ConnectionState)objectState;
        Stream stream = cs.ConnectionStream;
        if (stream != null)
        {
            // Before the banner, with a positive group window, no data within the window closes
            // the stream. Example: a 5000 ms window is 50,000,000 ticks.
            if (cs.AwaitingBanner && settings.GetGroupWindowMs() > 0)
            {
                long serviceTime = cs.LastActivityTicks;
                DateTime now = DateTime.Now;
                if (serviceTime < (now.Ticks - settings.GetGroupWindowMs() * TimeSpan.TicksPerMillisecond))
                {
                    BosMonLog.WriteLine(LogSeverity.Warning, StringTable.Get(757350392),
                        StringTable.Get(757341523), StringTable.Get(757340318));
                    RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Disconnected, StringTable.Get(757340507));
                    stream.Close();
                    return;
                }
            }
            // After the banner, an idle time longer than a positive telegram timeout sends a PING.
            // LastActivityTicks is set before the write so the next PING waits a full timeout
            // again; write failures are only logged.
            if (!cs.AwaitingBanner && settings.GetTelegramTimeoutMs() > 0)
            {
                long sendTime = cs.LastActivityTicks;
                DateTime now = DateTime.Now;
                if (sendTime < (now.Ticks - settings.GetTelegramTimeoutMs() * TimeSpan.TicksPerMillisecond))
                {
                    string s = "\rPING\r\n";
                    cs.LastActivityTicks = DateTime.Now.Ticks;
                    byte[] byteBuffer = System.Text.Encoding.GetEncoding(28591).GetBytes(s);
                    try
                    {
                        GetStream().Write(byteBuffer, 0, byteBuffer.Length);
                    }
                    catch (Exception ex)
                    {
                        BosMonLog.WriteLine(LogSeverity.Error, StringTable.Get(757350392),
                            StringTable.Get(757341523), StringTable.Get(757341662) + ex.Message);
                    }
                }
            }
        }
    }

    private long CalculateGmTelegramTicks(string dateTime)
    {
        // The timestamp is a date, a literal 'Z', then a time with 3 or 4 fractional digits, taken
        // as written without time-zone conversion. Any other format throws FormatException, which
        // OnDataReceived logs, dropping the record.
        DateTime dt = DateTime.ParseExact(dateTime, new string[] { "yyyy-MM-dd'Z'HH:mm:ss.fff", "yyyy-MM-dd'Z'HH:mm:ss.ffff" },
        CultureInfo.InvariantCulture, DateTimeStyles.None);
        return dt.Ticks;
    }

    private string FormatGmRepeatCount(string s)
    {
        // Only the first character counts: '0' gives the first-telegram label and '1' to '3' give
        // repetition counts. An empty field or any other character throws, dropping the telegram
        // in OnDataReceived.
        if (s.Length > 0)
        {
            switch (s[0])
            {
                default:
                    break;
                case '0':
                    return "Ersttelegramm";
                case '1':
                    return "1 Wiederholung";
                case '2':
                    return "2 Wiederholungen";
                case '3':
                    return "3 Wiederholungen";
            }
        }
        throw new BosMonFormatException("Feld 'Wiederholung' hat ungültigen Format.");
    }

    /// <summary>
    /// Gets the 7 left chars of the address.Adress are 9 chars eg: 1608838-0
    /// </summary>
    /// <param name="address">address field of the telegram</param>
    /// <returns></returns>
    private string ReduceAddress(string address)
    {
        // Substring throws for addresses shorter than seven characters; OnDataReceived logs this
        // and drops the record.
        return address.Substring(0, 7);
    }

    /// <summary>
    /// Returns the participant address and the idx in the telegram after the address
    /// </summary>
    /// <param name="partialResult"></param>
    /// <param name="start"></param>
    /// <param name="participant"></param>
    /// <returns></returns>
    private int GetParticipant(string partialResult, int start, out string participant)
    {
        // Records end with "\t\r". Example: "A\tB\t\rC" from 0 yields participant "A\tB" and
        // returns 5; "C" has no terminator, so the next call returns -1 and it stays pending.
        int idx = partialResult.IndexOf("\t\r", start);
        if (idx >= 0)
        {
            int result = idx + 2;
            participant = partialResult.Substring(start, idx - start);
            return result;
        }
        participant = String.Empty;
        return -1;
    }

    protected override void OnDataReceived(byte[] data, int length)
    {
        // Code page 28591 (ISO-8859-1) maps each byte to exactly one char, so a read that ends
        // mid-record only splits text, never a character.
        string gmTelegram = connection.PendingText + System.Text.Encoding.GetEncoding(28591).GetString(data, 0, length);
        connection.PendingText = string.Empty;
        if (gmTelegram.Length == 0)
        {
            return;
        }

        DateTime now = DateTime.Now;
        // Gap since the previous read, measured before LastActivityTicks is updated; on the first
        // read of a connection it is very large because the field starts at 0.
        long elapsedTicks = now.Ticks - connection.LastActivityTicks;
        connection.LastActivityTicks = DateTime.Now.Ticks;

        int start = 0;
        int handled = 0;
        string telegram;
        while ((start = GetParticipant(gmTelegram, start, out telegram)) >= 0)
        {
            connection.LastNotice = string.Empty;
            handled = start;
            // Empty records (a bare "\t\r") are consumed and otherwise ignored.
            if (telegram.Length == 0)
            {
                continue;
            }

            // The first non-empty record is the server banner. It is consumed unparsed, and the
            // timer switches from the group window to the telegram timeout; none is registered if
            // the timeout is negative.
            if (connection.AwaitingBanner)
            {
                connection.AwaitingBanner = false;
                TelegramBridge.SharedState.Unregister(new ObjectCallback(OnTimedWaitEndEvent));
                if (settings.GetTelegramTimeoutMs() >= 0)
                {
                    TelegramBridge.SharedState.Register(new ObjectCallback(OnTimedWaitEndEvent), connection, settings.GetTelegramTimeoutMs());
                }
                continue;
            }

            connection.AwaitingLogin = false;
            // Splits into at most 7 fields, so tabs inside the last field (the content) are kept.
            // Field 0 is the time, 3 the address, 5 the repeat count and 6 the optional content.
            string[] ct = telegram.Split(new char[] { '\t' }, 7);
            if (ct.Length >= 6)
            {
                PocsagTelegram pt = null;
                try
                {
                    long gmTime = CalculateGmTelegramTicks(ct[0]);

                    // Repeated or older telegrams are skipped first; a new one is cached even if
                    // the delay check or a later parse error then drops it.
                    if (!IsTelegramCached(gmTime, telegram))
                    {
                        CacheTelegram(gmTime, telegram);

                        // Alarm delay: while Active is set and a nonzero delay is configured, a
                        // telegram is built only if more than the delay passed since the previous
                        // read. The first telegram that passes clears Active, so later ones pass
                        // this check. Example: a delay of 2000 ms needs elapsedTicks above
                        // 20,000,000.
                        if (!settings.GetActive() || settings.GetAlarmDelayMs() == 0 || elapsedTicks > settings.GetAlarmDelayMs() * TimeSpan.TicksPerMillisecond)
                        {
                            settings.SetActive(false);

                            string gmType = ReduceAddress(ct[3]);
                            string content = (ct.Length >= 7 ? ct[6] : String.Empty);
                            string repeat = FormatGmRepeatCount(ct[5]);
                            pt = new PocsagTelegram(gmTime, gmType, content, repeat, 0, GetOwner().GetUid(), null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    BosMonLog.WriteLine(LogSeverity.Info, "TelegramNetIO.InChannel",
                        "OnReceiveData", "Fehler beim Parsen des Telegramms empfangen: " + ex.Message);
                }

                if (pt != null)
                {
                    // Routing order: the grouping handler, whose output continues through
                    // OnGroupingTelegram, then the repetition handler, then telegramHandler
                    // directly.
                    if (repeatelegramgroupinghandler != null)
                    {
                        repeatelegramgroupinghandler.AddTelegram(pt);
                    }
                    else if (repeatelegramninghandler != null)
                    {
                        repeatelegramninghandler.AddTelegram(pt);
                    }
                    else
                    {
                        telegramHandler.Invoke(this, new TelegramEventArgs2(pt));
                    }
                }
            }
            else
            {
                // Records with fewer than six fields are kept as the latest server notice; the
                // next record processed clears it again.
                connection.LastNotice = telegram;
            }
        }

        // The login prompt is recognised only when nothing but ">\r\n" remains after the last
        // complete record. The reply is the configured file path plus "\t\r" when file logging is
        // enabled, otherwise a bare "\t\r". The prompt then counts as consumed.
        if (connection.AwaitingLogin && gmTelegram.Substring(handled).Equals(">\r\n"))
        {
            connection.AwaitingLogin = false;
            connection.LastActivityTicks = DateTime.Now.Ticks;
            if (settings.GetFileLogEnabled())
            {
                byte[] loginBuffer = System.Text.Encoding.GetEncoding(28591).GetBytes(settings.GetFilePath() + "\t\r");
                GetSocket().Send(loginBuffer);
            }
            else
            {
                byte[] loginBuffer = System.Text.Encoding.GetEncoding(28591).GetBytes("\t\r");
                GetSocket().Send(loginBuffer);
            }
            handled = gmTelegram.Length;
        }

        //Store unprocessed characters
        if (handled < gmTelegram.Length)
        {
            // Text after the last terminator is kept for the next read; PendingText was cleared
            // above, so a fully consumed read leaves it empty.
            connection.PendingText = gmTelegram.Substring(handled);
        }
    }

    #endregion
}
