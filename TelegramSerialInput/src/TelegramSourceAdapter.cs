/*
 * Connects a serial or TCP port connection to the host's telegram event processor. The constructor
 * creates a monitored source in the host's list and adds this adapter to the processor's Sources;
 * disposal removes both. Starting builds a decoder, optional grouping and range-alarm handlers and
 * a repetition handler, and only then opens the port. Each received line goes to the decoder,
 * whose telegrams pass through grouping when enabled, then the repetition handler, and finally
 * reach the event processor. Stopping detaches these stages and disconnects, and settings may only
 * be applied while the port is closed.
 */
using System;
using BosMon.Collections;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Utils;
using BosMon.Log;
using PelneNor.RangeAlarm;
using PelneNor.RepeatitionHandling;
using PelneNor.TelegramGrouping;

internal sealed class TelegramSourceAdapter : PortConnectionBase, ITelegramSource, IObservableItem, ISettingsHolder, IDisposable
{
	private MonitoredSource _monitoredSource;
	private DecoderSettings _config;
	private ITelegramEventProcessor _tgEventProcessor;
	private TelegramSourceManager _creator;
	private IOutputSink _telegramReader;
	private char[] _delimiters;
	private IPocsagRepeatitionHandler _repeatitionHandler;
	private ITelegramGroupingHandler _telegramGroupingHandler;
	private IRangeAlarmHandler _rangeAlarmHandler;
	public TelegramSourceAdapter(TelegramSourceManager creator, DecoderSettings config) : base(creator)
	{
		if (config == null) throw new BosMonArgumentNullException();
		// The event processor must be fetched before RegisterAtDemodwave, which adds this adapter
		// to its Sources list.
		_tgEventProcessor = GetOwner().GetPluginHost().GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>(StringTable.GetString(-1339909983));
		_config = config;
		_creator = creator;
		CreateMonitoredSource();
		RegisterAtDemodwave();
	}
	/// <summary>
	/// The explicit settings-holder members simply forward to the public start, stop and apply
	/// methods.
	/// </summary>
	void ISettingsHolder.Start() => TryStartSource();
	void ISettingsHolder.Stop() => TryStopSource();
	void ISettingsHolder.Reload() => ApplySettings();

	ConfigSnapshot ISettingsHolder.GetSettings()
	{
		return _config;
	}
	public DecoderSettings GetSettings()
	{
		return _config;
	}
	public void SetSettings(DecoderSettings config)
	{
		_config = config;
	}
	protected override void OnConnecting()
	{
		SetSourceState(SourceState.Connecting);
		GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908924) + _config.GetSourceName() + StringTable.GetString(-1339908337));
	}
	protected override void OnConnected()
	{
		SetSourceState(SourceState.Online);
		GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908323) + _config.GetSourceName() + StringTable.GetString(-1339908377));
	}
	protected override void OnDisconnected()
	{
		SetSourceState(SourceState.Disconnected);
		GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908323) + _config.GetSourceName() + StringTable.GetString(-1339908454));
	}
	protected override void OnReconnecting()
	{
		SetSourceState(SourceState.Connecting);
		if (TcpLink != null)
		{
			// The delay is divided by 1000 with integer division, so a value of 5500 is reported
			// as 5.
			GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908406) + _config.GetSourceName() + StringTable.GetString(-1339908433) + (TcpLink.AutoReconnectDelay / 1000).ToString() + StringTable.GetString(-1339908444));
		}
	}
	protected override void OnDisconnecting()
	{
	}
	/// <summary>
	/// DeleteMonitoredSource checks for null, so running it here and again in Dispose2 does not
	/// remove the monitored source twice.
	/// </summary>
	protected override void OnDisposing()
	{
		DeleteMonitoredSource();
		UnregisterAtDemodwave();
	}
	/// <summary>
	/// Returns the index of the first CR or LF, or -1 when neither is present; for "ABC\r\n" it
	/// returns 3. startOfMessage is always set to 1.
	/// </summary>
	protected override int FindDelimiter(string telegramBuffer, out int startOfMessage)
	{
		startOfMessage = 1;
		return telegramBuffer.IndexOfAny(new[] { '\r', '\n' });
	}
	private void RegisterAtDemodwave()
	{
		_tgEventProcessor.Sources.Add(this);
	}
	private void UnregisterAtDemodwave()
	{
		_tgEventProcessor.Sources.Remove(this);
	}
	protected void OnItemModified()
	{
		if (ObservableItemModifiedEvent != null) ObservableItemModifiedEvent(this, new ItemModifiedEventArgs<IObservableItem>(this));
	}
	/// <summary>
	/// Refuses to run while the port is open, so port parameters are only changed on a closed
	/// connection.
	/// </summary>
	public void ApplySettings()
	{
		if (GetIsOpen())
		{
			throw new BosMonInternalException(StringTable.GetString(-1339908762));
		}
		ApplyConfig();
	}
	/// <summary>
	/// Does nothing when already open. A failure during start is reported to the host, and
	/// StopReceivers removes any handlers already created; the exception is not rethrown.
	/// </summary>
	public void TryStartSource()
	{
		if (!GetIsOpen())
		{
			try
			{
				StartReceivers();
			}
			catch (Exception ex)
			{
				GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908687) + _config.GetSourceName() + StringTable.GetString(-1339908708) + ex.Message);
				StopReceivers();
			}
		}
	}
	public void TryStopSource()
	{
		if (GetIsOpen())
		{
			StopReceivers();
			base.Disconnect();
		}
	}
	/// <summary>
	/// Only a TCP port name whose host and port parse with port 5003 gives a TcpDecoder; every
	/// other case, including an unparsable address, gives a PocsagDecoder.
	/// </summary>
	IOutputSink CreateReader()
	{
		string comPort;
		if (PortConnectionBase.ParsePortType(_config.GetPortName(), out comPort) == TelegramSerialInput.PORT_TYPE.Tcp)
		{
			if (PortConnectionBase.TryParseHostPort(comPort, out string host, out int port))
			{
				if (port == 5003)
				{
					return new TcpDecoder(_config);
				}
			}
		}
		return new PocsagDecoder(_config);
	}
	void StartReceivers()
	{
		_telegramReader = CreateReader();
		((PocsagDecoder)_telegramReader).TelegramReceived += OnReaderTelegram;
		if (_config.GetTelegramGrouping().Enabled)
		{
			_telegramGroupingHandler = TelegramGroupingManager.CreateHandler(_config.GetTelegramGrouping(), true);
			_telegramGroupingHandler.TelegramEvent += OnGroupedTelegram;
			_telegramGroupingHandler.Start();
		}
		if (_config.GetRangeAlarm().Enabled)
		{
			// Needs _monitoredSource, which the constructor has already created.
			_rangeAlarmHandler = RangeAlarmManager.CreateHandler(Id, _monitoredSource.MonitoredSourceId, _config.GetRangeAlarm());
			_rangeAlarmHandler.Start();
		}
		// The repetition handler is created on every start because it is the last stage before the
		// event processor.
		_repeatitionHandler = PocsagRepeatitionManager.CreateHandler();
		_repeatitionHandler.TelegramEvent += OnRepeatitionTelegram;
		GetOwner().GetPluginHost().ProtocolMessage(StringTable.GetString(-1339908306) + _config.GetSourceName() + StringTable.GetString(-1339908337));
		// The connection opens last so that incoming lines find the whole handler chain in place.
		base.OpenConnection();
	}
	void OnReaderTelegram(object sender, TelegramEventArgs e)
	{
		try
		{
			// _telegramGroupingHandler is non-null only when grouping was enabled at start, which
			// decides whether telegrams are grouped first.
			if (_telegramGroupingHandler != null)
			{
				_telegramGroupingHandler.AddTelegram((PocsagTelegram)e.Telegram);
			}
			else
			{
				_repeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
			}
		}
		catch (Exception ex)
		{
			// Exceptions are logged rather than passed on, so one bad telegram does not break the
			// receive path.
			BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
		}
	}
	/// <summary>
	/// Each stage is detached and set to null, so calling this again, or after a failed start,
	/// skips whatever was never created; errors from Disconnect are swallowed.
	/// </summary>
	void StopReceivers()
	{
		if (_telegramGroupingHandler != null)
		{
			_telegramGroupingHandler.TelegramEvent -= OnGroupedTelegram;
			_telegramGroupingHandler.Stop();
			_telegramGroupingHandler = null;
		}
		if (_rangeAlarmHandler != null)
		{
			_rangeAlarmHandler.Stop();
			_rangeAlarmHandler = null;
		}
		if (_repeatitionHandler != null)
		{
			_repeatitionHandler.TelegramEvent -= OnRepeatitionTelegram;
			_repeatitionHandler = null;
		}
		if (_telegramReader != null)
		{
			((PocsagDecoder)_telegramReader).TelegramReceived -= OnReaderTelegram;
			_telegramReader = null;
		}
		try
		{
			base.Disconnect();
		}
		catch { }
	}
	void SetSourceState(SourceState stat)
	{
		if (_monitoredSource != null)
		{
			// IsSourceEnabled is refreshed from the AutoStart setting on every state change.
			_monitoredSource.IsSourceEnabled = _config.GetAutoStart();
			_monitoredSource.SourceState = stat;
		}
	}
	void CreateMonitoredSource()
	{
		// When the configured name has changed, the old monitored source is removed from the host
		// list so that a new one is created with the current name.
		if (_monitoredSource != null && _monitoredSource.MonitoredSourceName != _config.GetSourceName())
		{
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(_monitoredSource);
			_monitoredSource = null;
		}
		if (_monitoredSource == null)
		{
			_monitoredSource = new MonitoredSource(Id, _config.GetSourceName(), StringTable.GetString(-1339909941));
			_monitoredSource.IsSourceEnabled = _config.GetAutoStart();
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Add(_monitoredSource);
			_monitoredSource.OnStartRequested += MonitoredSourceStartRequested;
			_monitoredSource.OnStopRequested += MonitoredSourceStopRequested;
		}
	}
	void DeleteMonitoredSource()
	{
		if (_monitoredSource != null)
		{
			_monitoredSource.OnStartRequested -= MonitoredSourceStartRequested;
			_monitoredSource.OnStopRequested -= MonitoredSourceStopRequested;
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(_monitoredSource);
			_monitoredSource = null;
		}
	}
	void MonitoredSourceStopRequested(object sender, EventArgs e)
	{
		try
		{
			TryStopSource();
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}
	void MonitoredSourceStartRequested(object sender, EventArgs e)
	{
		try
		{
			TryStartSource();
		}
		catch (Exception ex)
		{
			BosMonErrorBox.Show(ex);
		}
	}
	void ApplyConfig()
	{
		SetParity(_config.GetParity());
		SetPortName(_config.GetPortName());
		SetStopBits(_config.GetStopBits());
		SetBaudRate(_config.GetBaudRate());
		SetLogFilePath(_config.GetLogFilePath());
		SetLoggingEnabled(_config.GetLoggingEnabled());
		SetEncoding(System.Text.Encoding.GetEncoding(StringTable.GetString(-1339908632)));
		// Called after the port settings so that a rename replaces the monitored source; observers
		// are then told the item changed.
		CreateMonitoredSource();
		OnItemModified();
	}
	void OnGroupedTelegram(object sender, TelegramEventArgs e)
	{
		try
		{
			_repeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
		}
	}
	void OnRepeatitionTelegram(object sender, TelegramEventArgs e)
	{
		try
		{
			_tgEventProcessor.NewEvent(this, new TelegramEventArgs(e.Telegram));
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, StringTable.GetString(-1339908565), StringTable.GetString(-1339908604), ex);
		}
	}
	/// <summary>
	/// Each delimited line goes to the decoder that StartReceivers created.
	/// </summary>
	protected override void OnLineReceived(string telegram)
	{
		((PocsagDecoder)_telegramReader).ProcessMessage(telegram);
	}
	protected override void Dispose2(bool disposing)
	{
		// Cleanup runs only once and only when disposing, while the base class is always called.
		if (!GetIsDisposed())
		{
			if (disposing)
			{
				DeleteMonitoredSource();
				UnregisterAtDemodwave();
			}
		}
		base.Dispose2(disposing);
	}
	public int Id
	{
		get { return _config.GetId(); }
	}
	public string SourceDescription
	{
		get { return _config.GetSourceName() + StringTable.GetString(-1339908770); }
	}
	public ITelegramInputProvider Provider
	{
		get { return _creator.GetOutputProvider(); }
	}
	public void SourceStart()
	{
		TryStartSource();
	}
	public void SourceStop()
	{
		TryStopSource();
	}
	public bool IsSourceEnabled
	{
		get { return _config.GetAutoStart(); }
	}
	public SourceState SourceState
	{
		get
		{
			// Reports Disconnected before a monitored source exists or after it has been deleted.
			if (_monitoredSource == null)
			{
				return SourceState.Disconnected;
			}
			return _monitoredSource.SourceState;
		}
	}
	public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;
}
