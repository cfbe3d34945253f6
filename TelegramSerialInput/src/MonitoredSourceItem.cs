/// <summary>
/// Links one configured serial input to the host's telegram processing. Each line received by the
/// base connection is decoded into telegrams, which optionally go through grouping, then through
/// repetition handling, and finally reach the host's event processor with this object as their
/// source. Construction adds the object to the event processor's sources and creates a host
/// monitored-source entry whose start and stop requests call StartSource and StopSource; disposal
/// removes both. The connection callbacks copy the link state into that entry and post protocol
/// messages.
/// </summary>
internal sealed class MonitoredSourceItem : PortConnectionBase, BosMon.Data.ITelegramSource, BosMon.Collections.IObservableItem, ISettingsHolder, System.IDisposable {
    /// <summary>
    /// Host-side entry for this source. EnsureMonitoredSource recreates it when the configured name
    /// changes, and it is null after RemoveMonitoredSource, in which case SourceState reports
    /// Stopped.
    /// </summary>
    private BosMon.Data.MonitoredSource monitoredSource;

    private FrameDecoderSettings config;

    private BosMon.Data.Processors.ITelegramEventProcessor eventProcessor;

    private TelegramSourceManager manager;

    /// <summary>
    /// OnLineReceived calls this without a null check, so it must exist whenever lines arrive;
    /// StartHandlers makes sure of that by creating it before OpenConnection.
    /// </summary>
    private PocsagFrameDecoder decoder;

    private PelneNor.RepeatitionHandling.IPocsagRepeatitionHandler repetitionHandler;

    /// <summary>
    /// Non-null only while grouping is enabled and started, and OnDecoderTelegram uses that to
    /// decide whether telegrams pass through grouping first.
    /// </summary>
    private PelneNor.TelegramGrouping.ITelegramGroupingHandler groupingHandler;

    private PelneNor.RangeAlarm.IRangeAlarmHandler rangeAlarmHandler;

    public MonitoredSourceItem(TelegramSourceManager owner, FrameDecoderSettings settings) : base(owner) {
        if (settings == null) {
            throw new BosMon.Exceptions.BosMonArgumentNullException();
        }

        // Obtained before RegisterSource, which adds this object to the processor's Sources.
        eventProcessor = GetOwner().GetPluginHost().GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(StringTable.GetString(-1339909983));
        config = settings;
        manager = owner;
        // EnsureMonitoredSource reads Id and the name from config, so config must be assigned
        // before this call.
        EnsureMonitoredSource();
        RegisterSource();
    }

    /// <summary>
    /// The settings-holder calls map onto starting, stopping and reapplying the port settings.
    /// </summary>
    void ISettingsHolder.Start() => StartSource();
    void ISettingsHolder.Stop() => StopSource();
    void ISettingsHolder.Reload() => UpdateSettings();

    ConfigSnapshot ISettingsHolder.GetSettings() {
        return config;
    }

    public FrameDecoderSettings GetConfig() {
        return config;
    }

    public void SetConfig(FrameDecoderSettings value) {
        config = value;
    }

    protected override void OnConnecting() {
        SetSourceState(BosMon.Data.SourceState.Starting);
        GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908924) + config.GetName() + StringTable.GetString(-1339908337));
    }

    protected override void OnConnected() {
        SetSourceState(BosMon.Data.SourceState.Running);
        GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908323) + config.GetName() + StringTable.GetString(-1339908377));
    }

    protected override void OnDisconnected() {
        SetSourceState(BosMon.Data.SourceState.Stopped);
        GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908323) + config.GetName() + StringTable.GetString(-1339908454));
    }

    /// <summary>
    /// The reconnect delay is reported in whole seconds by integer division, e.g. 5500 shows as 5.
    /// No message is posted when there is no TCP link.
    /// </summary>
    protected override void OnReconnecting() {
        SetSourceState(BosMon.Data.SourceState.Starting);
        if (TcpLink != null) {
            BosMon.Plugins.IBosMonHost host = GetOwner().GetPluginHost();
            string[] parts = new string[5];
            parts[0] = StringTable.GetString(-1339908406);
            parts[1] = config.GetName();
            parts[2] = StringTable.GetString(-1339908433);
            parts[3] = (TcpLink.AutoReconnectDelay / 1000).ToString();
            parts[4] = StringTable.GetString(-1339908444);
            host.ProtocolMessage(string.Concat(parts));
        }
    }

    protected override void OnDisconnecting() {
    }

    protected override void OnDisposing() {
        RemoveMonitoredSource();
        UnregisterSource();
    }

    private void RegisterSource() {
        ((System.Collections.Generic.ICollection<BosMon.Data.ITelegramSource>)eventProcessor.Sources).Add(this);
    }

    private void UnregisterSource() {
        ((System.Collections.Generic.ICollection<BosMon.Data.ITelegramSource>)eventProcessor.Sources).Remove(this);
    }

    /// <summary>
    /// Copies the delegate to a local before the null check, so a handler removed on another thread
    /// between the check and the call cannot cause a null invoke.
    /// </summary>
    protected void RaiseItemModified() {
        BosMon.Collections.ItemModifiedEventHandler<BosMon.Collections.IObservableItem> handler = ObservableItemModifiedEvent;
        if (handler != null) {
            handler.Invoke(this, new BosMon.Collections.ItemModifiedEventArgs<BosMon.Collections.IObservableItem>(this));
        }
    }

    public void UpdateSettings() {
        // Settings are reapplied only while the port is closed; when it is open, this throws
        // instead of changing parameters under a live connection.
        if (GetIsOpen()) {
            throw new BosMon.Exceptions.BosMonInternalException(StringTable.GetString(-1339908762));
        }

        ApplyPortSettings();
    }

    public void StartSource() {
        if (!GetIsOpen()) {
            try {
                // Any failure while building handlers or opening the port is posted as a protocol
                // message with the exception text, and StopHandlers then releases whatever was
                // created, so the exception does not reach the caller.
                StartHandlers();
            } catch (System.Exception ex) {
                GetOwner().GetPluginHost().ProtocolMessage(string.Concat(StringTable.GetString(-1339908687), config.GetName(), StringTable.GetString(-1339908708), ex.Message));
                StopHandlers();
            }
        }
    }

    public void StopSource() {
        if (GetIsOpen()) {
            StopHandlers();
            base.Disconnect();
        }
    }

    /// <summary>
    /// Wires the chain decoder, then optional grouping, then the repetition handler, then
    /// OnFilteredTelegram, and opens the connection only afterwards so the decoder exists before
    /// the first line arrives.
    /// </summary>
    private void StartHandlers() {
        decoder = new PocsagFrameDecoder(config);
        decoder.TelegramReceived += new System.EventHandler<BosMon.Data.TelegramEventArgs>(OnDecoderTelegram);
        if (config.GetGroupingSettings().Enabled) {
            groupingHandler = PelneNor.TelegramGrouping.TelegramGroupingManager.CreateHandler(config.GetGroupingSettings(), true);
            groupingHandler.TelegramEvent += new BosMon.Data.Processors.TelegramEventHandler(OnGroupedTelegram);
            groupingHandler.Start();
        }

        if (config.GetRangeAlarmSettings().Enabled) {
            // Started with this source's id and the monitored source's id; it is not subscribed to
            // any telegram event here.
            rangeAlarmHandler = PelneNor.RangeAlarm.RangeAlarmManager.CreateHandler(Id, monitoredSource.MonitoredSourceId, config.GetRangeAlarmSettings());
            rangeAlarmHandler.Start();
        }

        repetitionHandler = PelneNor.RepeatitionHandling.PocsagRepeatitionManager.CreateHandler();
        repetitionHandler.TelegramEvent += new BosMon.Data.Processors.TelegramEventHandler(OnFilteredTelegram);
        GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908306) + config.GetName() + StringTable.GetString(-1339908337));
        base.OpenConnection();
    }

    private void OnDecoderTelegram(object sender, BosMon.Data.TelegramEventArgs e) {
        try {
            // Exceptions, including a failed cast when the telegram is not a PocsagTelegram, are
            // logged so they do not escape into the decoder's event raise.
            if (groupingHandler != null) {
                groupingHandler.AddTelegram((BosMon.Data.Telegrams.PocsagTelegram)e.Telegram);
            } else {
                repetitionHandler.AddTelegram((BosMon.Data.Telegrams.PocsagTelegram)e.Telegram);
            }
        } catch (System.Exception ex) {
            BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
        }
    }

    private void StopHandlers() {
        if (groupingHandler != null) {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. Each handler is unsubscribed before it is dropped, so late events cannot
            // reach this object.
            groupingHandler.TelegramEvent -= new BosMon.Data.Processors.TelegramEventHandler(OnGroupedTelegram);
            groupingHandler.Stop();
            groupingHandler = null;
        }

        if (rangeAlarmHandler != null) {
            rangeAlarmHandler.Stop();
            rangeAlarmHandler = null;
        }

        if (repetitionHandler != null) {
            repetitionHandler.TelegramEvent -= new BosMon.Data.Processors.TelegramEventHandler(OnFilteredTelegram);
            repetitionHandler = null;
        }

        if (decoder != null) {
            decoder.TelegramReceived -= new System.EventHandler<BosMon.Data.TelegramEventArgs>(OnDecoderTelegram);
            decoder = null;
        }

        try {
            // Errors are ignored here, which lets StartSource's failure path call this even when
            // the port never opened.
            base.Disconnect();
        } catch {
        }
    }

    private void SetSourceState(BosMon.Data.SourceState state) {
        if (monitoredSource != null) {
            // The enabled flag is refreshed from config on every state change. Without a monitored
            // source, this method does nothing.
            monitoredSource.IsSourceEnabled = config.GetIsEnabled();
            monitoredSource.SourceState = state;
        }
    }

    private void EnsureMonitoredSource() {
        // A rename replaces the host entry instead of renaming it: the old entry is removed, and a
        // new one with the current name is added and subscribed.
        if (monitoredSource != null && monitoredSource.MonitoredSourceName != config.GetName()) {
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(monitoredSource);
            monitoredSource = null;
        }

        if (monitoredSource == null) {
            monitoredSource = new BosMon.Data.MonitoredSource(Id, config.GetName(), StringTable.GetString(-1339909941));
            monitoredSource.IsSourceEnabled = config.GetIsEnabled();
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Add(monitoredSource);
            monitoredSource.OnStartRequested += new System.EventHandler<System.EventArgs>(OnStartRequested);
            monitoredSource.OnStopRequested += new System.EventHandler<System.EventArgs>(OnStopRequested);
        }
    }

    private void RemoveMonitoredSource() {
        if (monitoredSource != null) {
            monitoredSource.OnStartRequested -= new System.EventHandler<System.EventArgs>(OnStartRequested);
            monitoredSource.OnStopRequested -= new System.EventHandler<System.EventArgs>(OnStopRequested);
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(monitoredSource);
            monitoredSource = null;
        }
    }

    private void OnStopRequested(object sender, System.EventArgs e) {
        try {
            // Errors from host-requested start or stop are shown in an error box instead of
            // propagating into the host's event raise.
            StopSource();
        } catch (System.Exception ex) {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }

    private void OnStartRequested(object sender, System.EventArgs e) {
        try {
            StartSource();
        } catch (System.Exception ex) {
            BosMon.Gui.BosMonErrorBox.Show(ex);
        }
    }

    private void ApplyPortSettings() {
        SetParity(config.GetParity());
        SetPortName(config.GetPortName());
        SetStopBits(config.GetStopBits());
        SetBaudRate(config.GetBaudRate());
        SetLogFilePath(config.GetLogFilePath());
        SetLoggingEnabled(config.GetLoggingEnabled());
        // The text encoding comes from a fixed name, not from config.
        SetEncoding(System.Text.Encoding.GetEncoding(StringTable.GetString(-1339908632)));
        // Syncs the monitored source with a possibly changed name, then notifies observers so that
        // views refresh.
        EnsureMonitoredSource();
        RaiseItemModified();
    }

    private void OnGroupedTelegram(object sender, BosMon.Data.TelegramEventArgs e) {
        try {
            // Grouped output goes on into repetition handling.
            repetitionHandler.AddTelegram((BosMon.Data.Telegrams.PocsagTelegram)e.Telegram);
        } catch (System.Exception ex) {
            BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
        }
    }

    private void OnFilteredTelegram(object sender, BosMon.Data.TelegramEventArgs e) {
        try {
            // Final stage: the telegram is wrapped in new event args, with this object passed as
            // the sender.
            eventProcessor.NewEvent(this, new BosMon.Data.TelegramEventArgs(e.Telegram));
        } catch (System.Exception ex) {
            BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
        }
    }

    protected override void OnLineReceived(string line) {
        decoder.ProcessFrame(line);
    }

    protected override void Dispose2(bool disposing) {
        // Detaches from the host only on explicit disposal, not on finalization, and only while
        // the object is not yet disposed.
        if (!GetIsDisposed()) {
            if (disposing) {
                RemoveMonitoredSource();
                UnregisterSource();
            }
        }

        base.Dispose2(disposing);
    }

    public int Id {
        get {
            // Read from config on every access, so SetConfig changes the id reported from then on.
            return config.GetId();
        }
    }

    public string SourceDescription {
        get {
            return config.GetName() + StringTable.GetString(-1339908770);
        }
    }

    public BosMon.Data.ITelegramInputProvider Provider {
        get {
            return manager.GetTelegramInputProvider();
        }
    }

    public void SourceStart() {
        StartSource();
    }

    public void SourceStop() {
        StopSource();
    }

    public bool IsSourceEnabled {
        get {
            return config.GetIsEnabled();
        }
    }

    public BosMon.Data.SourceState SourceState {
        get {
            // Reports Stopped when no monitored source exists, otherwise the state last set by the
            // connection callbacks.
            if (monitoredSource == null) {
                return BosMon.Data.SourceState.Stopped;
            }

            return monitoredSource.SourceState;
        }
    }

    public event BosMon.Collections.ItemModifiedEventHandler<BosMon.Collections.IObservableItem> ObservableItemModifiedEvent;
}
