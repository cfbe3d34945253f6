/*
 * Drives a serial radio receiver that reports paging messages, and turns what it receives into
 * telegrams for the host's telegram processor. On connect, a state machine sends a hello, then
 * runs a fixed queue of setup commands one per succeeded reply, requests receive mode and toggles
 * debug before it reaches RUNNING. A failed command, or an aborted one other than a pending hello,
 * tears down the inner connection and rebuilds it. Received lines go to the RadioController, whose
 * data events are decoded from packed 7-bit hex into text, then pass through optional grouping and
 * repetition handling to the processor. Starting and stopping are guarded by m_running, and
 * settings can be applied only while the port is closed.
 */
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

/// <summary>
/// Shares the protocol state, action queue and handler fields between the port callbacks and the
/// RadioController events, so these callbacks must keep the ordering described in DoCommandAction.
/// </summary>
internal sealed class PelneNorSource : PortConnectionBase, ISettingsHolder, ITelegramSource, IObservableItem, IDisposable
{
	/// <summary>
	/// Entry in the host's monitored-source list; it carries the visible connection state and is
	/// replaced whenever the label changes.
	/// </summary>
	private MonitoredSource m_source;
	/// <summary>
	/// Set only while grouping is enabled and the inner connection is started; its null check
	/// decides where new telegrams are routed.
	/// </summary>
	private ITelegramGroupingHandler m_groupingHandler;
	private IRangeAlarmHandler m_rangeAlarmHandler;
	private IPocsagTranslationTable m_translationTable;
	private IPocsagRepeatitionHandler m_repeatitionHandler;
	private ITelegramEventProcessor m_processor;
	private SerialSettings m_settings;
	/// <summary>
	/// Setup commands in the order they are sent after the hello reply; the last entry moves the
	/// state machine on to receive mode.
	/// </summary>
	private QueuedAction[] m_startupCommands;
	/// <summary>
	/// Current step of the device handshake; reset to IDLE on disconnect.
	/// </summary>
	private ProtocolState m_state;
	private RadioController m_protocol;
	private bool m_running;
	/// <summary>
	/// Holds the pending setup actions; each succeeded reply in a waiting state runs at most one of
	/// them.
	/// </summary>
	private LockFreeQueue<QueuedAction> m_actQueue = new LockFreeQueue<QueuedAction>();
	/// <summary>
	/// Slot in each telegram's Extensions array for the per-message extension data; resolved once
	/// in the constructor.
	/// </summary>
	private int m_extensionIdx = -1;

	#region Source functions
	/// <summary>
	/// Validates the settings, processor and extension slot before anything is subscribed, so a
	/// throw leaves no handlers registered; it then wires all five RadioController events and
	/// publishes the source both to the monitored list and to the processor.
	/// </summary>
	public PelneNorSource(TelegramSourceManager provider, SerialSettings settings)
		: base(provider)
	{
		m_settings = settings;
		if (m_settings == null)
			throw new BosMonArgumentNullException("Settings");
		m_processor = GetOwner().GetPluginHost().GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("telegram");
		if (m_processor == null)
			throw new BosMonInternalException("Unable to register telegram source");
		m_extensionIdx = TelegramExtensionManager.GetExtIndex("Extension");
		if (m_extensionIdx < 0)
			throw new BosMonInternalException("Unable to get extension index");
		m_protocol = new RadioController();
		m_protocol.AddCommandSentHandler(new MessageEventHandler(TelegramInput_CommandSentEvent));
		m_protocol.AddFailedHandler(new ControlArgsHandler(TelegramInput_CommandFailedEvent));
		m_protocol.AddSucceededHandler(new ControlArgsHandler(TelegramInput_CommandSucceededEvent));
		m_protocol.AddAbortedHandler(new ControlArgsHandler(TelegramInput_CommandAbortedEvent));
		m_protocol.AddDataReceivedHandler(new DataEventHandler(TelegramInput_DataReceiveEvent));

		m_startupCommands = new QueuedAction[] {
			() => { m_protocol.RequestStandBy(); },
			TelegramInput_RequestSystemInformationAction,
			TelegramInput_UpdateFrequencyAction,
			TelegramInput_UpdateBaudRateAction,
			TelegramInput_SetRawDataMode,
			TelegramInput_SetRxModeAction
		};

		UpdateEventHandler();
		RegisterProvider();
	}

	public event ItemModifiedEventHandler<IObservableItem> ObservableItemModifiedEvent;

	#endregion

	#region Settings

	/// <summary>
	/// Host start, stop and reload requests map onto the same guarded start and stop paths and the
	/// closed-port settings apply.
	/// </summary>
	void ISettingsHolder.Start() => StartInternal();
	void ISettingsHolder.Stop() => StopInternal();
	void ISettingsHolder.Reload() => ApplySettings();

	ConfigSnapshot ISettingsHolder.GetSettings()
	{
		return m_settings;
	}

	public SerialSettings CurrentSettings()
	{
		return m_settings;
	}

	/// <summary>
	/// Only replaces the reference; nothing is pushed to the port until ApplySettings runs.
	/// </summary>
	public void SetSettings(SerialSettings settings)
	{
		m_settings = settings;
	}

	#endregion

	#region Source functions

	/// <summary>
	/// Reverses the order of a 7-bit value: the left shift moves bits 0..6 to 1..7, then three swap
	/// steps reverse all eight bits. For example 0x01 becomes 0x02 and then 0x40, and 0x40 becomes
	/// 0x80 and then 0x01.
	/// </summary>
	private byte _swapHalves(byte value)
	{
		var b = (int)value;
		b = (b << 1);
		b = ((b & 0xF0) >> 4) | ((b & 0x0F) << 4);
		b = ((b & 0xCC) >> 2) | ((b & 0x33) << 2);
		b = ((b & 0xAA) >> 1) | ((b & 0x55) << 1);

		return (byte)b;
	}

	/// <summary>
	/// Reverses all eight bits of a byte (nibbles, then bit pairs, then single bits), with no prior
	/// shift.
	/// </summary>
	private byte _swapHalvesX(byte value)
	{
		var b = (int)value;
		b = ((b & 0xF0) >> 4) | ((b & 0x0F) << 4);
		b = ((b & 0xCC) >> 2) | ((b & 0x33) << 2);
		b = ((b & 0xAA) >> 1) | ((b & 0x55) << 1);

		return (byte)b;
	}

	/// <summary>
	/// Unpacks a hex string as a stream of 7-bit characters: each hex digit adds four bits to lead,
	/// and tmp counts how many bits are still unread. For "41", lead becomes 0x41 with tmp 8, so
	/// (0x41 &gt;&gt; 1) &amp; 0x7f gives 0x20 and tmp falls to 1; reversed, that is 0x02, which
	/// the filter drops.
	/// </summary>
	private string HexToAscii(string dataLine, bool filter)
	{
		var ret = new StringBuilder();
		int v, tmp, lead, i;
		lead = 0;
		tmp = 0;
		for (i = 0; i < dataLine.Length; i++)
		{
			v = BosMon.Utils.Converter.HexToInt(dataLine[i]);
			lead <<= 4;
			lead |= v;
			tmp += 4;
			// Emits a character as soon as at least seven unread bits are buffered; leftover bits
			// wait for the next digit.
			while (tmp > 6)
			{
				v = (lead >> (tmp - 7)) & 0x7f;
				tmp -= 7;
				v = _swapHalves((byte)v);
				if (filter && (v < 32 || v > 126))
					continue; /* Ignore control and "high" characters */
				// The reversed code is mapped through the translation table loaded when the
				// connection started.
				ret.Append(m_translationTable.Get((byte)v));
			}
		}

		return ret.ToString();
	}

	/// <summary>
	/// Builds one PocsagTelegram from a ChannelData record; other payload types are ignored, and
	/// any exception is logged, which loses that message.
	/// </summary>
	private void TelegramInput_DataReceiveEvent(object a, DataEventArgs e)
	{
		try
		{
			var data = e.Data as ChannelData;
			if (data == null)
				return;

			var isFunction2 = data.Tertiary == "2";
			// Records whose Tertiary field is "2" are skipped entirely whenever GetVisible() is
			// true.
			if (m_settings.GetVisible() & isFunction2)
				return;

			// Lowercases the first letter of Secondary by offset, for example 'C' becomes 'c'; an
			// empty Secondary throws and is logged below.
			var functionChar = (char)(data.Secondary[0] - 'A' + 'a');
			var function = functionChar.ToString();

			string input;
			if (!string.IsNullOrEmpty(data.Quaternary))
				input = HexToAscii(data.Quaternary, m_settings.GetAutoStart());
			else
				input = string.Empty;

			var t = new PocsagTelegram(m_processor.GetUniqueTimestamp(), data.Primary,
				input, function,
				(uint)(isFunction2 ? 0x200000 : 0x100000), m_settings.GetInstanceId(), null);

			// Only records that also implement ExtendedItemInfo get offsets and priority attached
			// at the extension slot.
			var ext = data as ExtendedItemInfo;
			if (ext != null)
			{
				var x = new TelegramExtension();
				x.SetPrimaryCode(ext.YOffset);
				x.SetTertiaryCode(ext.Priority);
				x.SetSecondaryCode(ext.XOffset);

				t.Extensions[m_extensionIdx] = x;
			}

			// Every decoded telegram goes through the grouping handler when grouping is enabled,
			// otherwise through the repetition handler. If the connection is not started and the
			// handler is null, the exception is caught below and the message is lost.
			if (m_groupingHandler != null)
				m_groupingHandler.AddTelegram(t);
			else
				m_repeatitionHandler.AddTelegram(t);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Unable to add telegram", ex);
		}
	}

	/// <summary>
	/// Keeps the monitored-source entry in step with the label: a renamed entry is removed and a
	/// fresh one is created, and the start and stop handlers are attached only when the entry is
	/// created.
	/// </summary>
	private void UpdateEventHandler()
	{
		if ((m_source != null) && (m_source.MonitoredSourceName != m_settings.GetLabel()))
		{
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(m_source);
			m_source = null;
		}

		if (m_source == null)
		{
			m_source = new MonitoredSource(Id, m_settings.GetLabel(), "TelegramSerialInput");
			m_source.IsSourceEnabled = m_settings.GetEnabled();
			GetOwner().GetPluginHost().GetMonitoredSources().Sources.Add(m_source);
			m_source.OnStartRequested += m_source_OnStartRequested;
			m_source.OnStopRequested += m_source_OnStopRequested;
		}
	}

	/// <summary>
	/// Detaches the handlers before removing the entry, so later UI requests no longer reach this
	/// source.
	/// </summary>
	private void RemoveEventHandler()
	{
		if (m_source == null) return;
		m_source.OnStartRequested -= m_source_OnStartRequested;
		m_source.OnStopRequested -= m_source_OnStopRequested;
		GetOwner().GetPluginHost().GetMonitoredSources().Sources.Remove(m_source);
		m_source = null;
	}

	/// <summary>
	/// Runs on the UI request path, so errors are shown to the user rather than logged.
	/// </summary>
	private void m_source_OnStopRequested(object sender, EventArgs e)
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

	private void m_source_OnStartRequested(object sender, EventArgs e)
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

	private void RegisterProvider()
	{
		m_processor.Sources.Add((ITelegramSource)this);
	}

	private void UnregisterProvider()
	{
		m_processor.Sources.Remove((ITelegramSource)this);
	}

	protected void RaiseItemModified()
	{
		var handler = ObservableItemModifiedEvent;
		if (handler != null) handler(this, new ItemModifiedEventArgs<IObservableItem>(this));
	}

	#endregion

	#region Source state machine

	/// <summary>
	/// Final startup action: it switches to SEND_RX_MODE and runs the dispatcher at once, which
	/// sends the receive-mode request.
	/// </summary>
	private void TelegramInput_SetRxModeAction()
	{
		m_state = ProtocolState.SEND_RX_MODE;
		DoCommandAction();
	}

	private void TelegramInput_SendHelloMessage()
	{
		m_protocol.SendHello();
	}

	private void TelegramInput_UpdateFrequencyAction()
	{
		m_protocol.SetFrequency2(m_settings.GetFrequency());
	}

	private void TelegramInput_RequestSystemInformationAction()
	{
		m_protocol.RequestSystemInformation();
	}

	private void TelegramInput_ToggleDebugAction()
	{
		m_protocol.RequestToggleDebug();
	}

	/// <summary>
	/// Rounds the configured rate up to a supported step: up to 512 gives 512, up to 1200 gives
	/// 1200, and anything above that gives 2400. For example 800 selects 1200.
	/// </summary>
	private void TelegramInput_UpdateBaudRateAction()
	{
		if (m_settings.GetSignalingRate() <= 512)
		{
			m_protocol.SetBaudRate(RadioController.BaudRate.Baud512);
			return;
		}

		if (m_settings.GetSignalingRate() <= 1200)
		{
			m_protocol.SetBaudRate(RadioController.BaudRate.Baud1200);
			return;
		}

		if (m_settings.GetSignalingRate() > 1200)
			m_protocol.SetBaudRate(RadioController.BaudRate.Baud2400);
	}

	private void TelegramInput_SetRawDataMode()
	{
		m_protocol.SetDecodeMode2(RadioController.DecodeMode.RawDataHex);
	}

	private void TelegramInput_RequestRxModeAction()
	{
		m_protocol.RequestRxMode();
	}

	/// <summary>
	/// Appends each action in array order, so the device sees the startup commands in the order
	/// they are declared.
	/// </summary>
	private void EnqueueActionOnce(QueuedAction[] actions)
	{
		foreach (var a in actions)
			m_actQueue.Enqueue(a);
	}

	/// <summary>
	/// Dequeues until empty without invoking anything, discarding leftovers from an earlier
	/// handshake.
	/// </summary>
	private void ProcessActionQueueAll()
	{
		while (true)
		{
			QueuedAction a;
			if (!m_actQueue.Dequeue(out a))
				break;
		}
	}

	private void ProcessActionQueueOnce()
	{
		QueuedAction a;
		if (m_actQueue.Dequeue(out a))
			a();
	}

	/// <summary>
	/// Advances the handshake: SEND_* states move to their WAIT_* state and send the matching
	/// command, while waiting states run the next queued action. Every succeeded reply calls this
	/// again, so each reply releases one further startup command.
	/// </summary>
	private void DoCommandAction()
	{
		switch (m_state)
		{
			default:
				ProcessActionQueueOnce();
				break;
			case ProtocolState.SEND_HELLO_AND_WAIT_FOR_RESPONSE:
				m_state = ProtocolState.WAIT_FOR_HELLO_REPLY;
				TelegramInput_SendHelloMessage();
				break;
			case ProtocolState.WAIT_FOR_HELLO_REPLY:
				TelegramInput_SendHelloMessage();
				break;
			case ProtocolState.SEND_INIT_COMMANDS:
				m_state = ProtocolState.WAIT_FOR_COMMAND_RESPONSE;
				// The queue is refilled before the state can receive a reply, and the first action
				// is sent right away; later actions follow one per succeeded reply.
				ProcessQueue();
				ProcessActionQueueOnce();
				break;
			case ProtocolState.SEND_RX_MODE:
				m_state = ProtocolState.WAIT_FOR_RX_MODE_REPLY;
				TelegramInput_RequestRxModeAction();
				break;
			case ProtocolState.SEND_DEBUG_TOGGLE:
				m_state = ProtocolState.WAIT_FOR_DEBUG_REPLY;
				TelegramInput_ToggleDebugAction();
				break;
			case ProtocolState.WAIT_FOR_COMMAND_RESPONSE:
			case ProtocolState.WAIT_FOR_RX_MODE_REPLY:
			case ProtocolState.WAIT_FOR_DEBUG_REPLY:
				ProcessActionQueueOnce();
				break;
		}
	}

	/// <summary>
	/// An aborted hello during the handshake is simply resent; any other abort restarts the inner
	/// connection without changing m_running.
	/// </summary>
	private void TelegramInput_CommandAbortedEvent(object a, ResultEventArgs e)
	{
		try
		{
			if (e.Outcome == RadioController.CommandType.Hello &&
				m_state == ProtocolState.WAIT_FOR_HELLO_REPLY)
			{
				TelegramInput_SendHelloMessage();
			}
			else
			{
				StopSourceInnerConnection();
				StartSourceInnerConnection();
			}
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error wait for hello response", ex);
		}
	}

	/// <summary>
	/// Records state transitions for hello, receive mode and debug replies, logs system
	/// information, and then always calls DoCommandAction, which either sends the next step or runs
	/// one more queued action.
	/// </summary>
	private void TelegramInput_CommandSucceededEvent(object sender, ResultEventArgs e)
	{
		try
		{
			if ((e.Outcome == RadioController.CommandType.Hello) &&
				(m_state == ProtocolState.WAIT_FOR_HELLO_REPLY))
			{
				m_state = ProtocolState.SEND_INIT_COMMANDS;
			}
			else if (e.Outcome == RadioController.CommandType.SystemInformation)
			{
				// Context is expected to be a SystemInfo whose Key and Value hold the hardware and
				// software versions; a different type throws and is logged.
				var msg = (SystemInfo)e.Context;
				BosMonLog.WriteLine(LogSeverity.Debug, "TelegramInput", "System information",
					"SerialInputDevice\nHW-Version: " + msg.Key + "\nSW-Version: " + msg.Value);
				GetOwner().GetPluginHost().ProtocolMessage("SerialInputDevice Layer: Hardware Version: " + msg.Key +
										  " Software Version: " + msg.Value + " Port: " +
										  m_settings.GetIdentifier() + "\n");
			}
			else if ((e.Outcome == RadioController.CommandType.SetRxMode) &&
				(m_state == ProtocolState.WAIT_FOR_RX_MODE_REPLY))
			{
				m_source.SourceState = SourceState.Connected;
				GetOwner().GetPluginHost().ProtocolMessage($"SerialInputDevice Layer '{m_settings.GetLabel()}' connected !");

				m_state = ProtocolState.SEND_DEBUG_TOGGLE;
			}
			else if ((e.Outcome == RadioController.CommandType.ToggleDebug) &&
				(m_state == ProtocolState.WAIT_FOR_DEBUG_REPLY && ((DebugToggleArgs)e.Context).DebugEnabled))
			{
				m_source.SourceState = SourceState.Connected;
				GetOwner().GetPluginHost().ProtocolMessage($"SerialInputDevice Layer '{m_settings.GetLabel()}' connected in debug mode !");

				m_state = ProtocolState.RUNNING;
			}

			DoCommandAction();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error receiving command response", ex);
		}
	}

	/// <summary>
	/// Any failed command restarts the whole inner connection, which rebuilds the handlers and
	/// reruns the handshake from the hello.
	/// </summary>
	private void TelegramInput_CommandFailedEvent(object sender, ResultEventArgs e)
	{
		try
		{
			StopSourceInnerConnection();
			StartSourceInnerConnection();
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error set P-Factor", ex);
		}
	}

	/// <summary>
	/// The controller only formats commands; this handler writes that text to the port.
	/// </summary>
	private void TelegramInput_CommandSentEvent(object sender, NameEventArgs e)
	{
		try
		{
			Send(e.Text);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error sending command", ex);
		}
	}

	private void TelegramInput_SendHelloMessageAction()
	{
		m_state = ProtocolState.WAIT_FOR_HELLO_REPLY;
		TelegramInput_SendHelloMessage();
	}

	/// <summary>
	/// Each complete line from the port is handed to the controller, which raises the command and
	/// data events above.
	/// </summary>
	protected override void OnLineReceived(string line)
	{
		m_protocol.ProcessResponse(line);
	}

	protected override void OnConnecting()
	{
		GetOwner().GetPluginHost().ProtocolMessage("Connecting SerialInputDevice '" + m_settings.GetLabel() + "' ...");
		m_source.SourceState = SourceState.Connecting;
	}

	protected override void OnConnected()
	{
		GetOwner().GetPluginHost().ProtocolMessage("SerialInputDevice '" + m_settings.GetLabel() + "' connected, initializing device");
		// A new connection always starts the handshake from the hello, regardless of the previous
		// state.
		m_state = ProtocolState.SEND_HELLO_AND_WAIT_FOR_RESPONSE;
		DoCommandAction();
	}

	protected override void OnReconnecting()
	{
		if (TcpLink != null)
		{
			GetOwner().GetPluginHost().ProtocolMessage("SerialInputDevice '" + m_settings.GetLabel() +
				"' lost connection, reconnecting in " + (TcpLink.AutoReconnectDelay / 1000).ToString() + " seconds");
		}

		m_source.SourceState = SourceState.Connecting;
	}

	protected override void OnDisconnecting()
	{
		m_state = ProtocolState.IDLE;
	}

	protected override void OnDisconnected()
	{
		m_state = ProtocolState.IDLE;
		m_source.SourceState = SourceState.Disconnected;
		GetOwner().GetPluginHost().ProtocolMessage("SerialInputDevice '" + m_settings.GetLabel() + "' disconnected");
	}

	/// <summary>
	/// Drains the queue, then enqueues the full startup list, so every handshake replays all
	/// commands once.
	/// </summary>
	protected void ProcessQueue()
	{
		ProcessActionQueueAll();
		EnqueueActionOnce(m_startupCommands);
	}

	protected override void OnTcpError(object a, ErrorEventArgs e)
	{
		try
		{
			base.OnTcpError(a, e);
			GetOwner().GetPluginHost().ProtocolMessage("SerialInputDevice device '" + m_settings.GetLabel() +
				"' reported error during communication: " + e.Error.ToString());
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error handling device exception", ex);
		}
	}

	/// <summary>
	/// Removes this source from the processor and from the monitored list when the connection base
	/// is disposed.
	/// </summary>
	protected override void OnDisposing()
	{
		UnregisterProvider();
		RemoveEventHandler();
	}

	#endregion

	#region IRadioSource<PocsagTelegram> Members

	/// <summary>
	/// Second stage for grouped telegrams: each group result goes on to repetition handling.
	/// </summary>
	private void Groups_TelegramEvent(object a, TelegramEventArgs e)
	{
		try
		{
			m_repeatitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error adding telegram to handler", ex);
		}
	}

	/// <summary>
	/// Last stage: telegrams leaving repetition handling are passed to the host processor with no
	/// flags.
	/// </summary>
	private void postProcessingHandler_TelegramEvent(object a, TelegramEventArgs e)
	{
		try
		{
			m_processor.NewEvent(this, new TelegramEventArgs(e.Telegram, TelegramEventArgs.TelegramFlags.None));
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "TelegramInput", "Error while post processing", ex);
		}
	}

	#endregion

	#region Source connection state machine

	private void UpdateSettings()
	{
		SetParity(m_settings.GetParity());
		SetPortName(m_settings.GetIdentifier());
		SetStopBits(m_settings.GetStopBits());
		SetBaudRate(m_settings.GetBaudRate());
		SetLogFilePath(m_settings.GetDataFilePath());
		SetLoggingEnabled(m_settings.GetReverseLogic());
		// Lines from the device are decoded as ISO-8859-1, a single-byte encoding.
		SetEncoding(Encoding.GetEncoding("iso-8859-1"));
		UpdateEventHandler();
		RaiseItemModified();
	}

	/// <summary>
	/// The m_running guard makes repeated stops harmless and avoids tearing down a connection that
	/// was never started.
	/// </summary>
	public void StopInternal()
	{
		if (m_running)
		{
			m_running = false;
			StopSourceInnerConnection();
		}
	}

	/// <summary>
	/// Builds the pipeline before the port opens, so the repetition handler and the optional
	/// grouping handler exist by the time data events can arrive; RTS and DTR are raised only once
	/// a serial port object is present.
	/// </summary>
	private void StartSourceInnerConnection()
	{
		m_translationTable = PelneNorPlugin.TranslationTable;

		if (m_translationTable == null)
			throw new BosMonInternalException("Unable to allocate translation table");

		if (m_settings.GetTelegramGrouping().Enabled)
		{
			m_groupingHandler = TelegramGroupingManager.CreateHandler(m_settings.GetTelegramGrouping(), true);

			m_groupingHandler.TelegramEvent +=
				new TelegramEventHandler(Groups_TelegramEvent);
			m_groupingHandler.Start();
		}

		if (m_settings.GetRangeAlarm().Enabled)
		{
			// The instance Id is passed in both of the first two arguments.
			m_rangeAlarmHandler = RangeAlarmManager.CreateHandler(Id, Id, m_settings.GetRangeAlarm());

			m_rangeAlarmHandler.Start();
		}

		m_repeatitionHandler = PocsagRepeatitionManager.CreateHandler();

		if (m_repeatitionHandler == null)
			throw new BosMonInternalException("Unable to allocate repeatition handler");
		m_repeatitionHandler.TelegramEvent +=
			new TelegramEventHandler(postProcessingHandler_TelegramEvent);
		base.OpenConnection();

		if (ComPort != null)
		{
			ComPort.RtsEnable = true;
			ComPort.DtrEnable = true;
		}
	}

	/// <summary>
	/// Unhooks and releases the handlers in reverse order of their creation; the repetition handler
	/// is only dropped, while the others are stopped. Disconnect errors are swallowed so that a
	/// restart can continue.
	/// </summary>
	private void StopSourceInnerConnection()
	{
		if (m_groupingHandler != null)
		{
			m_groupingHandler.TelegramEvent -= Groups_TelegramEvent;
			m_groupingHandler.Stop();
			m_groupingHandler = null;
		}
		if (m_rangeAlarmHandler != null)
		{
			m_rangeAlarmHandler.Stop();
			m_rangeAlarmHandler = null;
		}
		if (m_repeatitionHandler != null)
		{
			m_repeatitionHandler.TelegramEvent -= postProcessingHandler_TelegramEvent;
			m_repeatitionHandler = null;
		}

		try
		{
			base.Disconnect();
		}
		catch
		{
			// Supress all exceptions at this point
		}
	}

	/// <summary>
	/// Sets m_running before the attempt, and on any exception reports it, clears the flag and
	/// tears down whatever was already built.
	/// </summary>
	public void StartInternal()
	{
		if (!m_running)
		{
			m_running = true;
			try
			{
				StartSourceInnerConnection();
			}
			catch (Exception ex)
			{
				GetOwner().GetPluginHost().ProtocolMessage("Unable to start SerialInputDevice Device " + m_settings.GetLabel() + ":" +
									  ex.Message);
				m_running = false;
				StopSourceInnerConnection();
			}
		}
	}

	/// <summary>
	/// Refuses to apply while the port is open, because UpdateSettings changes port parameters
	/// directly.
	/// </summary>
	public void ApplySettings()
	{
		if (GetIsOpen())
			throw new BosMonInternalException("Unable to apply settings while connection is running");

		UpdateSettings();
	}

	#endregion

	#region ITelegramSource Members

	public ITelegramInputProvider Provider
	{
		get { return GetOwner().GetReplayInputProvider(); }
	}

	public int Id
	{
		get { return m_settings.GetInstanceId(); }
	}

	public string SourceDescription
	{
		get { return m_settings.GetLabel() + " (SerialInputDevice)"; }
	}

	public void SourceStart()
	{
		StartInternal();
	}

	public void SourceStop()
	{
		StopInternal();
	}

	public bool IsSourceEnabled
	{
		get { return m_settings.GetEnabled(); }
	}

	/// <summary>
	/// Without a monitored-source entry, the source reports itself as disconnected.
	/// </summary>
	public SourceState SourceState
	{
		get
		{
			if (m_source != null)
				return m_source.SourceState;
			return SourceState.Disconnected;
		}
	}

	#endregion

	private delegate void QueuedAction();

	/// <summary>
	/// Order of the handshake steps; RUNNING is reached only after a debug reply that reports debug
	/// as enabled.
	/// </summary>
	private enum ProtocolState
	{
		IDLE = 0,
		SEND_HELLO_AND_WAIT_FOR_RESPONSE = 1,
		WAIT_FOR_HELLO_REPLY = 2,
		SEND_INIT_COMMANDS = 3,
		WAIT_FOR_COMMAND_RESPONSE = 4,
		SEND_RX_MODE = 5,
		WAIT_FOR_RX_MODE_REPLY = 6,
		WAIT_FOR_DEBUG_REPLY = 7,
		SEND_DEBUG_TOGGLE = 8,
		RUNNING = 9
	}
}
