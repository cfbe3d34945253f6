/*
 * Turns text from a serial port into telegrams and passes them through a chain of handlers to the
 * host's telegram processor. ExtractMessages splits the incoming text into lines, and
 * OnLineReceived feeds each line to a TelegramRelay. Each parsed telegram goes to the grouping
 * handler when grouping is enabled, then to the repetition handler, and from there to
 * _processor.NewEvent. Activate builds this chain and opens the port, and Deactivate takes it down
 * in the same order. A MonitoredSource entry shows the state of the port in the host and lets the
 * user start or stop it.
 */
using System;

using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Gui;

using PelneNor.RepeatitionHandling;
using PelneNor.TelegramGrouping;
using PelneNor.RangeAlarm;

/// <summary>
/// TelegramSource - Datenfluss Zeilen auswerten
/// </summary>
internal sealed class TelegramSource : PortConnectionBase, ITelegramSource, IObservableItem, ISettingsHolder, IDisposable {

    /// <summary>
    /// Entry in the host's monitored-source list; UpdateSource replaces it when the configured name
    /// changes, and SourceState reads from it.
    /// </summary>
    private MonitoredSource _monitoredSource;

    private EventHandler<TelegramEventArgs> NewTelegramHandler;

    private BasicSettings _settings;

    private ITelegramEventProcessor _processor;

    /// <summary>
    /// The manager that created this source; Provider asks it for the status provider.
    /// </summary>
    private TelegramSourceManager _parent;

    /// <summary>
    /// Exists only between Activate and Deactivate, so OnLineReceived relies on the source being
    /// activated.
    /// </summary>
    private TelegramRelay _pocsagParser;

    private IPocsagRepeatitionHandler pocsagRepeatitionHandler;

    /// <summary>
    /// Null unless grouping is enabled at activation; PocsagParser_TelegramEvent uses this null
    /// check to choose the route a telegram takes.
    /// </summary>
    private ITelegramGroupingHandler _telegramGroupingHandler;

    /// <summary>
    /// Started at activation when range alarms are enabled; in this class it is only started and
    /// stopped and is never given any telegrams.
    /// </summary>
    private IRangeAlarmHandler _rangeAlarmHandler;

    public TelegramSource(TelegramSourceManager factory, BasicSettings settings) : base(factory) {
      NewTelegramHandler = delegate (object sender, TelegramEventArgs e) { };
      // _settings must be set before UpdateSource runs, because Id and the source name are read
      // from it there.
      _settings = settings ?? throw new BosMonArgumentNullException();
      // Looks up the shared telegram event processor by a key from the string table; all telegrams
      // produced here end up in its NewEvent.
      _processor = GetOwner().GetPluginHost().GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(StringTable.Get(-1339909983));
      _parent = factory;
      UpdateSource();
      AddHandler();
    }

    void ISettingsHolder.Start() => StartProcessing();
    void ISettingsHolder.Stop() => StopProcessing();
    void ISettingsHolder.Reload() => Reconfigure();

    ConfigSnapshot ISettingsHolder.GetSettings() {
      return _settings;
    }

    public BasicSettings GetSourceConfig() {
      return _settings;
    }

    public void SetSourceConfig(BasicSettings settings) {
      _settings = settings;
    }

    protected override void OnConnecting() {
      UpdateState(SourceState.Connected);
      GetOwner().GetPluginHost().ProtocolMessage("Gestartet: " + _settings.GetName());
    }

    protected override void OnConnected() {
      UpdateState(SourceState.LookingForSignal);
      GetOwner().GetPluginHost().ProtocolMessage("Verbinden: " + _settings.GetName());
      // After connecting, sends a fixed five-byte command to the device; OnDisconnecting sends a
      // different fixed five-byte command before the link closes.
      Send(new byte[] { 0x6f, 0x6d, 0, 0, 0 });
    }

    protected override void OnDisconnected() {
      UpdateState(SourceState.Disabled);
      GetOwner().GetPluginHost().ProtocolMessage("Gestoppt: " + _settings.GetName());
    }

    protected override void OnReconnecting() {
      UpdateState(SourceState.Connected);
      if (TcpLink != null) {
          // Integer division turns the delay from milliseconds into whole seconds, so 5000 gives 5
          // and 1500 gives 1.
          int num = TcpLink.AutoReconnectDelay / 1000;
          GetOwner().GetPluginHost().ProtocolMessage("Verbindung unterbrochen: " + _settings.GetName() + " - Neuversuch in " + num.ToString() + " Sekunden.");
      }
    }

    protected override void OnDisconnecting() {
      Send(new byte[] { 0x6f, 0x65, 0, 0, 0 });
    }

    protected override void OnDisposing() {
       // Takes the entry out of the monitored-source list and removes this source from the
       // processor's list; Dispose2 does the same when disposing.
       RemoveSource();
       RemoveHandler();
    }

    private void AddHandler() {
       _processor.Sources.Add(this);
    }

    private void RemoveHandler() {
       _processor.Sources.Remove(this);
    }

    protected void RaiseItemModified() {
        // The handler is copied into a local first, so an unsubscribe on another thread between
        // the null check and the call cannot leave a null to invoke.
        ItemModifiedEventHandler<IObservableItem> observableItemModifiedEvent = this.ObservableItemModifiedEvent;
        if (observableItemModifiedEvent != null)
            observableItemModifiedEvent((object) this, new ItemModifiedEventArgs<IObservableItem>((IObservableItem) this));
    }

    public void Reconfigure() {
        // Port settings may only change while the port is closed; otherwise an exception is thrown
        // and nothing is applied.
        if (GetIsOpen())
            throw new BosMonInternalException("Monitor source already in state Running");
        Reset();
    }

    public void StartProcessing() {
        if (!GetIsOpen()) {
            try {
                this.Activate();
            } catch (Exception ex) {
                GetOwner().GetPluginHost().ProtocolMessage("Error while starting source " + _settings.GetName() + ": " + ex.Message);
                // If Activate fails partway, Deactivate tears down whatever handlers were already
                // built and closes the port again.
                Deactivate();
            }
        }
    }

    public void StopProcessing() {
        if (GetIsOpen()) {
            Deactivate();
            base.Disconnect();
        }
    }

    public override string ExtractMessages(string data) {
        // Each leading EOT ETX pair is reported as a line of its own before any search for a
        // delimiter.
        while (data.Length >= 2 && data[0] == 0x04 && data[1] == 0x03) { // EOT ETX
            OnLineReceived("\x0004\x0003");
            data = data.Substring(2);
        }
        int num;
        // FindDelimiter returns the index of the next delimiter and, through num, its length. For
        // "ABC\r\nDE" with a two-character delimiter at index 3, "ABC" is reported and the loop
        // continues with "DE".
        int index = FindDelimiter(data, out num);
        while (index >= 0) {
            OnLineReceived(data.Substring(0, index));
            data = data.Substring(index + num);
             while (data.Length >= 2 && data[0] == 0x04 && data[1] == 0x03) { // EOT ETX
                  OnLineReceived("\x0004\x0003");
                  data = data.Substring(2);
             }
             index = FindDelimiter(data, out num);
        }

        // The text left after the last delimiter is an incomplete line; it is returned so the base
        // class can prepend it to the next chunk.
        return data;
    }

    private void Activate() {
        // A new relay is built from the current settings on every activation, so setting changes
        // take effect at the next start.
        _pocsagParser = new TelegramRelay(_settings);
        _pocsagParser.AddTelegramHandler(new EventHandler<TelegramEventArgs>(PocsagParser_TelegramEvent));

        if (_settings.GetTelegramGrouping().Enabled)
        {
            _telegramGroupingHandler = TelegramGroupingManager.CreateHandler(_settings.GetTelegramGrouping(), true);
           _telegramGroupingHandler.TelegramEvent += new TelegramEventHandler(PocsagRepeated_TelegrammEvent);
           _telegramGroupingHandler.Start();
        }

        if (_settings.GetRangeAlarm().Enabled)
        {
          // Uses _monitoredSource, which the constructor has already created through UpdateSource.
          _rangeAlarmHandler = RangeAlarmManager.CreateHandler(Id, _monitoredSource.MonitoredSourceId, _settings.GetRangeAlarm());
          _rangeAlarmHandler.Start();
        }

        // The repetition handler is always created and is the last stage before the processor,
        // whether or not grouping is enabled.
        pocsagRepeatitionHandler = PocsagRepeatitionManager.CreateHandler();
        pocsagRepeatitionHandler.TelegramEvent += new TelegramEventHandler(PocagRepeatition_TelegrammEvent);

        GetOwner().GetPluginHost().ProtocolMessage("Eingang aktiviert: " + _settings.GetName());
        // The port is opened only after the whole handler chain exists, so no line arrives before
        // it can be handled.
        base.OpenConnection();
    }

    private void PocsagParser_TelegramEvent(object sender, TelegramEventArgs e) {
        try {
            // With grouping, a telegram reaches the repetition handler only through
            // PocsagRepeated_TelegrammEvent; without grouping, it goes there directly.
            if (_telegramGroupingHandler != null) {
              _telegramGroupingHandler.AddTelegram((PocsagTelegram)e.Telegram);
            } else {
              pocsagRepeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
            }
        } catch (Exception ex) {
             BosMonLog.WriteException(LogSeverity.Error, "Pocsag_NewEvent", "Telegram event exception", ex);
        }
    }

    private void Deactivate() {
        // Each stage is checked for null, so Deactivate also works after a partial Activate or
        // when it is called twice.
        if (_telegramGroupingHandler != null) {
            _telegramGroupingHandler.TelegramEvent -= new TelegramEventHandler(PocsagRepeated_TelegrammEvent);
            _telegramGroupingHandler.Stop();
            _telegramGroupingHandler = null;
        }
        if (_rangeAlarmHandler != null) {
            _rangeAlarmHandler.Stop();
            _rangeAlarmHandler = null;
        }
        if (pocsagRepeatitionHandler != null) {
            pocsagRepeatitionHandler.TelegramEvent -= new TelegramEventHandler(PocagRepeatition_TelegrammEvent);
            pocsagRepeatitionHandler = null;
        }
        if (_pocsagParser != null) {
            // A new delegate for the same method on the same object is equal to the one that was
            // added, so this removes the original subscription.
            _pocsagParser.RemoveTelegramHandler(new EventHandler<TelegramEventArgs>(PocsagParser_TelegramEvent));
            _pocsagParser = null;
        }
        try {
            // Exceptions from closing the port are swallowed so that teardown always finishes.
            base.Disconnect();
        } catch {}
    }

    private void UpdateState(SourceState sourceState) {
        // The enabled flag is taken from the settings again on every state change, so the
        // displayed entry follows edits to the configuration.
        _monitoredSource.IsSourceEnabled = _settings.GetEnabled();
        _monitoredSource.SourceState = sourceState;
    }

    private void  UpdateSource() {
        // A changed name needs a new entry, because the old entry keeps the name it was created
        // with.
        if ((_monitoredSource != null) && (_monitoredSource.MonitoredSourceName != _settings.GetName()))
        {
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove((IMonitoredSource)_monitoredSource);
            _monitoredSource = null;
        }
        if (_monitoredSource == null) {
            _monitoredSource = new MonitoredSource(Id, _settings.GetName(), "Serial");
            _monitoredSource.IsSourceEnabled = _settings.GetEnabled();
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Add((IMonitoredSource)_monitoredSource);
            // Start and stop requests from the host's source list are passed to StartProcessing
            // and StopProcessing; errors are shown to the user.
            _monitoredSource.OnStartRequested += new EventHandler<EventArgs>(OnStartRequest);
            _monitoredSource.OnStopRequested += new EventHandler<EventArgs>(OnStopRequest);
        }
    }

    private void RemoveSource() {
        if (_monitoredSource != null) {
            _monitoredSource.OnStartRequested -= new EventHandler<EventArgs>(OnStartRequest);
            _monitoredSource.OnStopRequested -= new EventHandler<EventArgs>(OnStopRequest);
            GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove((IMonitoredSource)_monitoredSource);
            _monitoredSource = null;
        }
    }

    private void OnStopRequest(object sender, EventArgs e) {
        try {
            StopProcessing();
        } catch (Exception ex) {
            BosMonErrorBox.Show(ex);
        }
    }

    private void OnStartRequest(object sender, EventArgs e) {
        try {
            StartProcessing();
        } catch (Exception ex) {
            BosMonErrorBox.Show(ex);
        }
    }

    private void  Reset() {
        // Copies the serial port settings into the base connection; StartProcessing only opens the
        // port later.
        SetParity(_settings.GetParity());
        SetPortName(_settings.GetPortName());
        SetStopBits(_settings.GetStopBits());
        SetBaudRate(_settings.GetBaudRate());
        SetLogFilePath(_settings.GetLogFilePath());
        SetLoggingEnabled(_settings.GetLoggingEnabled());
        // A single-byte encoding maps every byte to one character, which keeps byte values such as
        // 0x04 and 0x03 intact for ExtractMessages.
        SetEncoding(System.Text.Encoding.GetEncoding("iso-8859-1"));        // Latin1
        UpdateSource();
        RaiseItemModified();
    }

    private void PocsagRepeated_TelegrammEvent(object sender, TelegramEventArgs e) {
        try {
             // Output of the grouping stage goes on to the repetition stage.
             pocsagRepeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
        } catch (Exception ex) {
             BosMonLog.WriteException(LogSeverity.Error, "Pocsag_NewEvent", "Telegram event exception", ex);
        }
    }

    private void PocagRepeatition_TelegrammEvent(object sender, TelegramEventArgs e) {
        try {
             // Final stage: each telegram is wrapped in new event arguments and handed to the
             // processor with this source as the sender.
             _processor.NewEvent((object) this, new TelegramEventArgs(e.Telegram));
        } catch (Exception ex) {
             BosMonLog.WriteException(LogSeverity.Error, "Pocsag_NewEvent", "Telegram event exception", ex);
        }
    }

    protected override void OnLineReceived(string s) {
          _pocsagParser.AddData(s);
    }

    protected override void Dispose2(bool disposing) {
        // Removal from the lists runs only on the first explicit dispose, not when called from a
        // finalizer.
        if (!GetIsDisposed()) {
            if (disposing) {
                RemoveSource();
                RemoveHandler();
            }
        }
        base.Dispose2(disposing);
    }

    public int Id {
        get {
            return _settings.GetId();
        }
    }

    public string SourceDescription {
        get {
            return _settings.GetName() + " (Serial)";
        }
    }

    public ITelegramInputProvider Provider {
        get {
            return _parent.GetStatusProvider();
        }
    }

    public void SourceStart() {
        StartProcessing();
    }

    public void SourceStop() {
        StopProcessing();
    }

    public bool IsSourceEnabled {
        get {
            return _settings.GetEnabled();
        }
    }

    public SourceState SourceState {
        get {
            // Before a monitored entry exists, or after RemoveSource, the source reports itself as
            // disabled.
            if (_monitoredSource == null)
                return SourceState.Disabled;
            return _monitoredSource.SourceState;
        }
    }

    public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;
}
