using System;
using System.Text;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.IO;
using BosMon.Utils;
using BosMon.Log;
using PelneNor;
using PelneNor.RangeAlarm;
using PelneNor.RepeatitionHandling;
using PelneNor.TelegramGrouping;

/**
 * A telegram source based on serial port communication
 */
internal sealed class MonitoredTelegramSource : PortConnectionBase, ITelegramSource, IObservableItem, ISettingsHolder, IDisposable
{
	private MonitoredSource				  _monitoredSource;

	private TelegramSourceManager         _manager;
	/** Handler for notification events of new telegrams */
	private EventHandler<TelegramEventArgs>	_telegramInputHandler;

	/** The settings of the source */
	private FileSetting					  _source;
	private ITelegramEventProcessor		  _eventProcessor;
	private PocsagTelegramParser				  _reader;
	private IPocsagRepeatitionHandler	  _repeatitionHandler;
	private ITelegramGroupingHandler	  _groupingHandler;
	private IRangeAlarmHandler			  _rangeAlarmHandler;

	/**
	 * Constructor
	 */
	public MonitoredTelegramSource(TelegramSourceManager manager, FileSetting source)
		: base(manager)
	{
		// An empty handler lets the field be invoked without a null check.
		_telegramInputHandler = (a, b) => { };

		if (source == null)
			throw new BosMonArgumentNullException();

		// This runs before registerSource, which needs the processor. A null processor fails
		// there.
		_eventProcessor = GetOwner().GetPluginHost().GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("TelegramSerialInput");

		_source = source;
		_manager = manager;
		
		// The monitored entry must exist before any state callback calls setMonitoredSourceState,
		// which dereferences it.
		initializeMonitoredSource();
		registerSource();
	}

	void ISettingsHolder.Start() => StartInternal();
	void ISettingsHolder.Stop() => StopInternal();
	void ISettingsHolder.Reload() => Configure();

	ConfigSnapshot ISettingsHolder.GetSettings()
	{
		return _source;
	}

	public FileSetting GetSourceSettings()
	{
		return _source;
	}

	public void SetSourceSettings(FileSetting source)
	{
         _source = source;
	}


	protected override void OnConnecting()
	{
		setMonitoredSourceState(SourceState.eStarting);
		GetOwner().GetPluginHost().ProtocolMessage("Connection to " + _source.GetDescription() + " has been opened.");
	}

	protected override void OnConnected()
	{
		setMonitoredSourceState(SourceState.eRunning);
		GetOwner().GetPluginHost().ProtocolMessage("Source " + _source.GetDescription() + " succesfully initialized");
	}

	protected override void OnDisconnected()
	{
		setMonitoredSourceState(SourceState.eStopped);
		GetOwner().GetPluginHost().ProtocolMessage("Source " + _source.GetDescription() + " lost connection. Trying to reconnect.");
	}

	protected override void OnReconnecting()
	{
		BosMonAsyncTcpClient tcpClient = TcpLink;
		setMonitoredSourceState(SourceState.eStarting);
		if (tcpClient != null)
		{
			// The delay is in milliseconds. A value like 5000 is reported as 5s, and integer
			// division truncates 1500 to 1s.
			int reconnect = TcpLink.AutoReconnectDelay / 1000;
			GetOwner().GetPluginHost().ProtocolMessage("Input source " + _source.GetDescription() + " is offline! Trying to reconnect in " + reconnect.ToString() + "s.");
		}
	}

	protected override void OnDisconnecting()
	{
	}

	protected override void OnDisposing()
	{
		removeMonitoredSource();
		unregisterSource();
	}

	/**
	 * Registers this monitored source as input handler to the processor pipe
	 */
	private void registerSource()
	{
		_eventProcessor.Sources.Add(this);
	}

	/**
	 * Unregisters this monitored source as input handler of the processor pipe
	 */
	private void unregisterSource()
	{
		_eventProcessor.Sources.Remove(this);
	}

	/**
	 * Sets the modification event
	 */
	protected void RaiseItemModified()
	{
		ObservableItemModifiedEvent?.Invoke(this, new ItemModifiedEventArgs<IObservableItem>(this));
	}

	/**
	 * Configures the telegram source
	 */
	public void Configure()
	{
		// Settings are applied only while closed. Changing port parameters on an open connection
		// is refused.
		if (GetIsOpen())
		{
			throw new BosMonInternalException("Source settings cannot be changed while source is online");
		}

		ApplySerialInputConfiguration();
	}

	/**
	 * Starts the serial port communication, if it is not open yet
	 */
	public void StartInternal()
	{
		if (!GetIsOpen())
		{
			try
			{
				ConnectTo();
			}
			catch (Exception ex)
			{
				GetOwner().GetPluginHost().ProtocolMessage("Failed to start " + _source.GetDescription() + ": " + ex.Message);
				// A failed connect still releases any handlers already created in ConnectTo and
				// resets the connection.
				ConnectionBrake();
			}
		}
	}

	/**
	 * Stops the serial port communication, if it is open
	 */
	public void StopInternal()
	{
		if (GetIsOpen())
		{
			// ConnectionBrake already calls Disconnect. The second call here runs without its
			// exception guard.
			ConnectionBrake();
			base.Disconnect();
		}
	}

	/**
	 * Start the serial port communication
	 */
	private void ConnectTo()
	{
		// The pipeline is built before the connection opens, so the first received line already
		// finds a reader. The order is reader, then grouping (optional), then repetition filter,
		// then the event processor. The range alarm handler is started but never fed a telegram
		// here.
		_reader = new PocsagTelegramParser(_source);
		_reader.AddTelegramEventHandler(new EventHandler<TelegramEventArgs>(readerTranslationHandler));

        if (_source.GetGroupingSettings().Enabled)
		{
            _groupingHandler = TelegramGroupingManager.CreateHandler( _source.GetGroupingSettings() ,true );
			_groupingHandler.TelegramEvent += new TelegramEventHandler(groupingHandler);
			_groupingHandler.Start();
		}

        if (_source.GetRangeAlarmSettings().Enabled)
		{
            // MonitoredSourceId is read from the entry created in the constructor, so
            // _monitoredSource must not be null here.
            _rangeAlarmHandler = RangeAlarmManager.CreateHandler(Id, _monitoredSource.MonitoredSourceId, _source.GetRangeAlarmSettings());
			_rangeAlarmHandler.Start();
		}

		_repeatitionHandler = PocsagRepeatitionManager.CreateHandler();
		_repeatitionHandler.TelegramEvent += new TelegramEventHandler(repeatitionHandler);

		GetOwner().GetPluginHost().ProtocolMessage("Serial input stream " + _source.GetDescription() + " has been opened.");
		base.OpenConnection();
	}

	/**
	 * Gets invoked when the reader component generates a translated telegram
	 */
	private void readerTranslationHandler(object source, TelegramEventArgs e)
	{
		try
		{
			// Without grouping, telegrams go straight to the repetition filter. Exceptions are
			// logged so one bad telegram does not stop the line handler.
			if (_groupingHandler != null)
				_groupingHandler.AddTelegram((PocsagTelegram)e.Telegram);
			else
				_repeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.eERROR, "Exception", "Exception", ex);
		}
	}

	/**
	 * Closes the connection to the port
	 */
	private void ConnectionBrake()
	{
		if (_groupingHandler != null)
		{
			// A new delegate on the same instance method compares equal, so this unsubscribes the
			// handler added in ConnectTo.
			_groupingHandler.TelegramEvent -= new TelegramEventHandler(groupingHandler);
			_groupingHandler.Stop();
			_groupingHandler = null;
		}

		if (_rangeAlarmHandler != null)
		{
			_rangeAlarmHandler.Stop();
			_rangeAlarmHandler = null;
		}

		if (_repeatitionHandler != null)
		{
			_repeatitionHandler.TelegramEvent -= new TelegramEventHandler(repeatitionHandler);
			_repeatitionHandler = null;
		}

		if (_reader != null)
		{
			_reader.RemoveTelegramEventHandler(new EventHandler<TelegramEventArgs>(readerTranslationHandler));
			_reader = null;
		}

		// Disconnect errors are swallowed so cleanup completes even when the port never opened.
		try
		{
			base.Disconnect();
		}
		catch
		{
		}
	}

	private void setMonitoredSourceState(SourceState sourceState)
	{
		_monitoredSource.IsSourceEnabled = _source.IsSourceEnabled();
		_monitoredSource.SourceState = sourceState;
	}

	private void initializeMonitoredSource()
	{
		// If the description changed, the old entry is replaced so the monitoring view shows the
		// new name. It is added with Id and the new description.
		if (_monitoredSource != null && _monitoredSource.MonitoredSourceName != _source.GetDescription())
		{
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(_monitoredSource);
			_monitoredSource = null;
		}

		if (_monitoredSource == null)
		{
			_monitoredSource = new MonitoredSource(Id, _source.GetDescription(), "Input");
			_monitoredSource.IsSourceEnabled = _source.IsSourceEnabled();

			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Add(_monitoredSource);

			_monitoredSource.OnStartRequested += new EventHandler<EventArgs>(OnSourceStartRequested);
			_monitoredSource.OnStopRequested += new EventHandler<EventArgs>(OnSourceStopRequested);
		}
	}

	/**
	 * Removes the monitored source from the list
	 */
	private void removeMonitoredSource()
	{
		if (_monitoredSource != null)
		{
			_monitoredSource.OnStartRequested -= new EventHandler<EventArgs>(OnSourceStartRequested);
			_monitoredSource.OnStopRequested -= new EventHandler<EventArgs>(OnSourceStopRequested);

			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(_monitoredSource);
			_monitoredSource = null;
		}
	}

	/**
	 * Gets called, if the monitoring gui requests the source to stop
	 */
	private void OnSourceStopRequested(object sender, EventArgs e)
	{
		try
		{
			StopInternal();
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	/**
	 * Gets called, if the monitoring gui requests the source to start
	 */
	private void OnSourceStartRequested(object sender, EventArgs e)
	{
		try
		{
			StartInternal();
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}

	/**
	 * Fetches the parameters from the settings
	 */
	private void ApplySerialInputConfiguration()
	{
		SetParity(_source.GetParity());
		SetPortName(_source.GetPortName());
		SetStopBits(_source.GetStopBits());
		SetBaudRate(_source.GetBaudRate());
		SetLogFilePath(_source.GetLogFilePath());
		SetLoggingEnabled(_source.GetLoggingEnabled());
		SetEncoding(Encoding.GetEncoding("utf-8"));

		initializeMonitoredSource();
		RaiseItemModified();
	}

	private void groupingHandler(object source, TelegramEventArgs e)
	{
		try
		{
			_repeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.eERROR, "Exception", "Exception", ex);
		}
	}

	/**
	 * Handler for repeatition information for the serial input
	 */
	private void repeatitionHandler(object source, TelegramEventArgs e)
	{
		try
		{
			_eventProcessor.NewEvent(this, new TelegramEventArgs(e.Telegram));
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.eERROR, "Exception", "Exception", ex);
		}
	}

	protected override void OnLineReceived(string telegram)
	{
		// _reader is null when no connection was opened through ConnectTo, or after
		// ConnectionBrake.
		_reader.ReceiveMessage(telegram);
	}

	protected override void Dispose2(bool disposing)
	{
		// Dispose2 and OnDisposing both remove the entry and unregister. removeMonitoredSource
		// checks for null, so a second call does nothing.
		if (!GetIsDisposed())
		{
			if (disposing)
			{
				removeMonitoredSource();
				unregisterSource();
			}
		}

		base.Dispose2(disposing);
	}

	#region properties

	/**
	 * Gets the UUID of the source
	 */
	public int Id
	{
		get
		{
			return _source.GetId();
		}
	}

	/**
	 * Gets the description of the source
	 */
	public string SourceDescription
	{
		get
		{
			return _source.GetDescription() + " (Serial input)";
		}
	}


	/**
	 * Gets the provider
	 */
	public ITelegramInputProvider Provider
	{
		get
		{
			return _manager.GetTestInputProvider();
		}
	}

	/**
	 * Starts the monitored source call by monitoring gui
	 */
	public void SourceStart()
	{
		StartInternal();
	}

	/**
	 * Stops the monitored source call by monitoring gui
	 */
	public void SourceStop()
	{
		StopInternal();
	}

	/**
	 * Gets the information if the source is enabled
	 */
	public bool IsSourceEnabled
	{
		get
		{
			return _source.IsSourceEnabled();
		}
	}

	/**
	 * Gets the source state
	 */
	public SourceState SourceState
	{
		get
		{
			// With no monitored entry, the state reads as stopped.
			if (_monitoredSource != null)
				return _monitoredSource.SourceState;
			else
				return SourceState.eStopped;
		}
	}

	#endregion

	#region interface

	/**
	 * Gets raised when the settings of this source have been modified
	 */
	public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

	#endregion
}
