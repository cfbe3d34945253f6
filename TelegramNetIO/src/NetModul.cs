using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using BosMon.Data.Serialization;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using BosMon.Data.Telegrams;
using PelneNor.RepeatitionHandling;

/// <summary>
/// Inputmodul für die Einspeisung von Telegrammen über das Netzwerk.
/// </summary>
internal sealed class SocketTelegramInput : TcpChannel, IConnectionController
{
	/// <summary>
	/// Konfigurationsdaten für dieses Inputmodul.
	/// </summary>
	private ConfigurationTemplate3 mConfig;
	/// <summary>
	/// Status des Empfängers.
	/// </summary>
	protected ConnectionContext Context;
	/// <summary>
	/// Anzahl der Verbindungsversuche.
	/// </summary>
	private int mReconnectionAttempts;
	/// <summary>
	/// Behandlung von POCSAG-Wiederholungen.
	/// </summary>
	private IPocsagRepeatitionHandler mRepeatitionHandler;


	/// <summary>
	/// Initialisiert die Instanz der Klasse <see cref="SocketTelegramInput"/>.
	/// </summary>
	/// <param name="bridge">Verbindung, über die diese Klasse mit dem BOS-Monitor kommuniziert.</param>
	/// <param name="config">Konfigurationsdaten für dieses Inputmodul.</param>
	public SocketTelegramInput(TelegramBridge bridge, ConfigurationTemplate3 config) : base(bridge)
	{
		if (config == null)
			throw new BosMonArgumentNullException();

		// SetOwner also stores the configuration cast to ConfigurationTemplate3; the assignment
		// after it repeats that.
		SetOwner(config);
		mConfig = config;
	}


	/// <summary>
	/// Verarbeitet die Telegramme aus der Wiederholungsbehandlung.
	/// </summary>
	/// <param name="sender">Absender des Ereignisses.</param>
	/// <param name="e">Datenobjekt für die Ereignisparameter.</param>
	private void mRepeatitionHandler_TelegramEvent(object sender, BosMon.Data.TelegramEventArgs e)
	{
		try
		{
			// Exceptions from downstream handlers are logged here so that they do not propagate
			// back into the repetition handler.
			telegramHandler.Invoke(this, new TelegramEventArgs2(e.Telegram));
		}
		catch (Exception ex)
		{
			BosMonLog.WriteException(LogSeverity.Error, "InChannel", "mRepeatitionHandler_TelegramEvent", ex);
		}
	}


	/// <summary>
	/// Wartet eine Zeit ab oder bis das Warten abgebrochen wird.
	/// </summary>
	/// <param name="time">Zeit in ms, die gewartet wird.</param>
	private void mSleepWithoutStop(int time)
	{
		// Returns early when DataSignal is set; the AutoResetEvent is consumed by that wakeup.
		Context.DataSignal.WaitOne(time, false);
	}


	/// <summary>
	/// Prüft, ob die Verbindung vom Server getrennt wurde oder ob die Gegenstelle
	/// nicht mehr reagiert.
	/// </summary>
	/// <param name="param">Status der Verbindung, die geprüft wird.</param>
	private void mCheckForConnect(object param)
	{
		ConnectionContext context = (ConnectionContext)param;
		Stream stream = context.ActiveStream;

		if (stream != null)
		{
			if (context.InitialPhase && mConfig.GetPollIntervalMs() > 0)
			{
				long timestamp = context.LastDataReceivedTickTime;
				DateTime now = DateTime.Now;

				//wenn keine Daten eingelesen wurden...
				if (timestamp < now.Ticks - mConfig.GetPollIntervalMs() * TimeSpan.TicksPerMillisecond)
				{
					//Info ins Log spucken
					BosMonLog.WriteLine(LogSeverity.Warning, "InChannel", "mCheckForConnect", "Verbindung vom Server getrennt.");
					RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Disconnected, "Getrennt.");

					//Verbindung schließen, damit neu verbunden wird.
					stream.Close();
				}
			}
			else if (!context.InitialPhase && mConfig.GetTimeoutMs() > 0)
			{
				long last = context.LastDataReceivedTickTime;

				//wenn länger keine Daten empfangen wurden, Lebenszeichen senden
				if (last < DateTime.Now.Ticks - mConfig.GetTimeoutMs() * TimeSpan.TicksPerMillisecond)
				{
					string text = "Assert(System)\r\n";
					// The timestamp is reset before writing, so the keep-alive line is sent at
					// most once per timeout period even when the write fails.
					context.LastDataReceivedTickTime = DateTime.Now.Ticks;
					// Code page 28591 maps each char to one byte, so text and byte counts match on
					// send and receive.
					byte[] data = System.Text.Encoding.GetEncoding(28591).GetBytes(text);
					try
					{
						GetStream().Write(data, 0, data.Length);
					}
					catch (Exception ex)
					{
						BosMonLog.WriteLine(LogSeverity.Error, "InChannel", "mCheckForConnect", "Fehler beim KeepAliveIP-Test: " + ex.Message);
					}
				}
			}
		}
	}


	/// <summary>
	/// Wird aufgerufen, wenn beim Empfang ein Fehler auftritt.
	/// </summary>
	/// <param name="ex">Exceptionobjekt.</param>
	protected override void OnError(Exception ex)
	{
		BosMonLog.WriteLine(LogSeverity.Error, "InChannel", "mInputThread", "Fehler im InputThread: " + ex.Message);
		// Closing the stream makes the receive loop end and triggers a reconnect.
		if (GetStream() != null)
			GetStream().Close();
	}


	/// <summary>
	/// Behandelt den Empfang von Daten.
	/// </summary>
	/// <param name="buffer">Puffer mit den empfangenen Daten.</param>
	/// <param name="bytes">Anzahl der empfangenen Bytes.</param>
	protected override void OnDataReceived(byte[] buffer, int bytes)
	{
		string text = Context.PendingText + System.Text.Encoding.GetEncoding(28591).GetString(buffer, 0, bytes);

		if (text.Length > 0)
		{
			// Either CR or LF ends a line; a CRLF pair produces an empty gap that the skip loop
			// below consumes.
			int next = text.IndexOfAny(new char[] { '\x0D', '\x0A' }), index = 0;

			Context.LastDataReceivedTickTime = DateTime.Now.Ticks;

			//falls wir das 1. Byte empfangen, Überwachung auf Lebenszeichen umstellen.
			if (Context.InitialPhase)
			{
				Context.InitialPhase = false;
				// After the first byte the check switches from the poll interval to the keep-alive
				// timeout; removing first keeps a single timer registration.
				TelegramBridge.SharedState.Unregister(new ObjectCallback(mCheckForConnect));

				if (mConfig.GetTimeoutMs() >= 0)
					TelegramBridge.SharedState.Register(new ObjectCallback(mCheckForConnect), Context, mConfig.GetTimeoutMs());
			}

			while (next >= 0)
			{
				ITelegram tg = null;
				//String in die Zeilen zerlegen.
				string[] lines = text.Substring(index, next - index).Split(new char[] { '\x09' });

				if (lines.Length > 1)
				{
					// The vehicle status line needs at least 15 tab-separated fields because
					// fields up to index 13 are read.
					if (lines[0].Equals("FMSTelegram", StringComparison.OrdinalIgnoreCase) && lines.Length >= 15)
					{
						//Telegramm, direkt verarbeiten
						string text2 = string.Empty;
						byte flags = 0;
						uint alarmflags = 0;

						//Daten umkopieren
						//Status LKW
						if (lines[8].Length > 0 && lines[8][0] == '1')
						{
							//LKW
							flags |= 0x02;
							if (lines[11].Length > 0 && lines[11][0] != '0')
							{
								//hat einen Text
								text2 = lines[13];
								alarmflags |= 0x02;
							}
						}
						//Status RICO
						else if (lines[10].Length > 0 && lines[10][0] == '2')
						{
							//Text vorhanden?
							text2 = lines[13];
							alarmflags |= 0x02;
						}

						//Alarm?
						if (lines[12].Length == 1 && FmsTelegram.IsAddressValid(lines[1]) && byte.TryParse(lines[6], out var status))
						{
							//Telegramm anlegen.
							tg = new FmsTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(), lines[1], status, flags, alarmflags, GetConfiguration().GetUid(), text2, null);

							//Telgramm-Eventhandler
							telegramHandler.Invoke(this, new TelegramEventArgs2(tg));
						}
					}
					else if (lines[0].Equals("PocsagTelegram", StringComparison.OrdinalIgnoreCase) && lines.Length >= 5)
					{
						//POCSAG-Telegramm
						lines[1] = lines[1].PadLeft(7, '0');
						char prio = lines[2].Length > 0 ? lines[2][0] : '\0';

						if (PocsagTelegram.IsAddressValid(lines[1]) && prio >= '1' && prio <= '4')
						{
							//Telegramm anlegen.
							PocsagTelegram tgPocsag = new PocsagTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(), lines[1], lines[3], ((char)(prio - '1' + 'a')).ToString(), 0, GetConfiguration().GetUid(), null);

							// With a repetition handler, forwarding happens later through
							// mRepeatitionHandler_TelegramEvent instead of immediately.
							if (mRepeatitionHandler != null)
								mRepeatitionHandler.AddTelegram(tgPocsag);
							else
								telegramHandler.Invoke(this, new TelegramEventArgs2(tgPocsag));
						}
					}
					else if (lines[0].Equals("TwoToneZveiTelegram", StringComparison.OrdinalIgnoreCase) && lines.Length >= 3)
					{
						//ZVEI2-Telegramm, direkt verarbeiten
						//optional Z-CALL/Z-TONE rausfinden
						lines[1] = lines[1].PadLeft(5, '0');
						uint alarmflags = 0;

						if (ZveiTelegram.IsAddressValid(lines[1]))
						{

							//Telegramm anlegen.
							tg = new ZveiTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(), lines[1], alarmflags, GetConfiguration().GetUid(), null);

							// A two-tone call with the same address within the retry interval of
							// the previous one is flagged with 0x01 as a repeat.
							if (Context.LastZveiTelegram != null && Context.LastZveiTelegram.Address == tg.Address && Context.LastZveiTelegram.Timestamp + mConfig.GetRetryIntervalMs() * TimeSpan.TicksPerMillisecond >= tg.Timestamp)
							{
								alarmflags |= 0x01;
								tg.Flags = alarmflags;
							}

							// The unflagged or flagged telegram is stored so that the next call
							// compares against the most recent one, not the first one.
							Context.LastZveiTelegram = (ZveiTelegram)tg;

							//ZVEI-Telgramm-Eventhandler
							telegramHandler.Invoke(this, new TelegramEventArgs2(tg));



							//ZVEI-Telegramm
							tg = new ZveiDtmfTelegram(TelegramBridge.GetEventProcessor().GetUniqueTimestamp(), lines[1], null, alarmflags, GetConfiguration().GetUid(), null);

							//ZVEI-DTMF-Telgramm-Eventhandler
							telegramHandler.Invoke(this, new TelegramEventArgs2(tg));
						}
					}
				}

				index = next;

				//Zeilenumbrüche überlesen
				while (index < text.Length && (text[index] == '\x0D' || text[index] == '\x0A'))
				{
					++index;
				}

				next = text.IndexOfAny(new char[] { '\x0D', '\x0A' }, index);

			}
			// Only the text after the last line break is kept in the context, so an unterminated
			// trailing line stays pending; on a buffer without any line break index is 0 and the
			// whole text is kept.
			bytes -= index;
			Context.PendingText = text.Substring(index);

		}
		else
			bytes = 0;

	}


	/// <summary>
	/// Wird aufgerufen, nachdem die Verbindung hergestellt wurde.
	/// </summary>
	protected override void OnConnected()
	{
		base.OnConnected();

		Context.ActiveStream = GetStream();
		// A poll interval of zero or more takes precedence; the timeout is only used for the first
		// check when polling is disabled by a negative value.
		if (mConfig.GetPollIntervalMs() >= 0)
			TelegramBridge.SharedState.Register(new ObjectCallback(mCheckForConnect), Context, mConfig.GetPollIntervalMs());
		else if (mConfig.GetTimeoutMs() >= 0)
			TelegramBridge.SharedState.Register(new ObjectCallback(mCheckForConnect), Context, mConfig.GetTimeoutMs());

		if (mConfig.GetStartupEnabled())
		{
			// The startup line is written directly to the socket before any data is received,
			// terminated with CR LF.
			string assert = "Assert(" + mConfig.GetApiToken() + ")\x0D\x0A";
			byte[] data = System.Text.Encoding.GetEncoding(28591).GetBytes(assert);
			GetSocket().Send(data);
		}
	}


	/// <summary>
	/// Wird bei Verbindungsabbau ausgelöst.
	/// </summary>
	protected override void OnDisconnected()
	{
		base.OnDisconnected();
		// The timer must be removed on disconnect, otherwise mCheckForConnect keeps running
		// against a closed stream.
		TelegramBridge.SharedState.Unregister(new ObjectCallback(mCheckForConnect));
		Context.ActiveStream = null;
	}


	/// <summary>
	/// Wird vor einem Verbindungsaufbau aufgerufen und wartet bei einem Neuanlauf ab.
	/// </summary>
	protected override void OnPrepareConnection()
	{
		base.OnPrepareConnection();
		// Each attempt gets a fresh context, so the receive timestamp, the last two-tone call and
		// the initial phase flag start over.
		Context = new ConnectionContext();
		Context.InitialPhase = true;

		// The first attempt connects at once; later attempts wait one minute up to attempt 29 and
		// five minutes after that.
		if (mReconnectionAttempts > 0)
		{
			if (mReconnectionAttempts < 30)
			{
				//ersten 30 Versuche: Alle Minute
				RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Connecting, "Verbinde (Neuanlauf)...");
				// The wait ends early when CloseConnection sets DataSignal, so shutdown does not
				// block for a full minute.
				mSleepWithoutStop(1000 * 60);
				return;
			}

			//Danach: Alle 5 Minuten.
			RaiseChannelStateChanged(this, TelegramNetIO.InChannel.InChannelState.Connecting, "Verbinde (Wartephase)...");
			mSleepWithoutStop(1000 * 60 * 5);
		}
	}


	/// <summary>
	/// Wird beim Verbindungsaufbau aufgerufen, um das Socket zu initialisieren.
	/// </summary>
	protected override void OnConnecting()
	{
		base.OnConnecting();
		// DontLinger lets the socket close immediately without waiting for unsent data.
		GetSocket().SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.DontLinger, true);
		// Counted per connection attempt and reset to zero only when the channel starts.
		mReconnectionAttempts++;
		Context.ActiveStream = GetStream();
	}


	/// <summary>
	/// Schließt die Verbindung und bricht das Warten auf einen Neuanlauf ab.
	/// </summary>
	protected override void CloseConnection()
	{
		// Setting the signal first releases a pending reconnect wait before the base class closes
		// the connection.
		Context.DataSignal.Set();
		base.CloseConnection();
	}


	/// <summary>
	/// Wird aufgerufen, wenn der Eingabekanal gestartet wird.
	/// </summary>
	protected override void OnStopped()
	{
		base.OnStopped();
		// A new repetition handler is created on each start, and OnClosed detaches and drops it
		// again.
		mRepeatitionHandler = PocsagRepeatitionManager.CreateHandler();
		mRepeatitionHandler.TelegramEvent += new BosMon.Data.Processors.TelegramEventHandler(mRepeatitionHandler_TelegramEvent);
		mReconnectionAttempts = 0;
	}


	/// <summary>
	/// Wird aufgerufen, wenn der Eingabekanal geschlossen wird.
	/// </summary>
	protected override void OnClosed()
	{
		base.OnClosed();
		// The handler is detached so that a closed channel no longer receives delayed telegrams.
		mRepeatitionHandler.TelegramEvent -= new BosMon.Data.Processors.TelegramEventHandler(mRepeatitionHandler_TelegramEvent);
		mRepeatitionHandler = null;
	}


	/// <summary>
	/// Ruft die Konfigurationsdaten dieses Inputmoduls ab.
	/// </summary>
	public override ConfigurationSettings GetConfiguration()
	{
		return base.GetConfiguration();
	}


	/// <summary>
	/// Setzt die Konfigurationsdaten dieses Inputmoduls.
	/// </summary>
	/// <param name="settings">Neue Konfigurationsdaten.</param>
	protected override void SetOwner(ConfigurationSettings settings)
	{
		base.SetOwner(settings);
		mConfig = (ConfigurationTemplate3)settings;
	}


	ConfigItem IConnectionController.GetConfiguration()
	{
		return GetConfiguration();
	}


	/// <summary>
	/// Gibt an, ob der Eingabekanal aktiviert ist.
	/// </summary>
	public override bool GetEnabled()
	{
		return GetConfiguration().GetEnabled();
	}


	/// <summary>
	/// Aktiviert oder deaktiviert den Eingabekanal.
	/// </summary>
	/// <param name="enabled">Neuer Zustand.</param>
	protected override void SetEnabled(bool enabled)
	{
		GetConfiguration().SetEnabled(enabled);
	}


	public override int Id
	{
		get { return GetConfiguration().GetUid(); }
	}


	public override string SourceDescription
	{
		get { return GetConfiguration().GetLabel() + StringTable.wa(757342459); }
	}


	public override string Description
	{
		get { return GetConfiguration().GetLabel(); }
	}


	public override string MonitoredSourceGroupName
	{
		get { return StringTable.wa(757342419); }
	}


	public override int MonitoredSourceId
	{
		get { return GetConfiguration().GetUid(); }
	}


	public override string MonitoredSourceName
	{
		get { return GetConfiguration().GetLabel(); }
	}


	public override BosMon.Data.ITelegramInputProvider Provider
	{
		get { return base.GetBridge().GetChannelInputProvider(); }
	}


	/// <summary>
	/// Status des Empfängers.
	/// </summary>
	public sealed class ConnectionContext
	{
		/// <summary>
		/// Event, um das Warten auf einen Neuanlauf abzubrechen.
		/// </summary>
		public readonly AutoResetEvent DataSignal = new AutoResetEvent(false);
		/// <summary>
		/// TickTime, an dem zuletzt Daten empfang wurden.
		/// </summary>
		public long LastDataReceivedTickTime;
		/// <summary>
		/// Letztes empfangenes ZVEI-Telegramm.
		/// </summary>
		public ZveiTelegram LastZveiTelegram;
		/// <summary>
		/// Letztes empfangenes POCSAG-Telegramm.
		/// </summary>
		public PocsagTelegram LastPocsagTelegram;
		/// <summary>
		/// Stream, in dem empfangen wird.
		/// </summary>
		public Stream ActiveStream;

		/// <summary>
		/// Gibt an, ob seit dem Verbindungsaufbau noch keine Daten empfangen wurden.
		/// </summary>
		public bool InitialPhase = true;
		/// <summary>
		/// Noch nicht durch einen Zeilenumbruch abgeschlossener Text.
		/// </summary>
		public string PendingText = string.Empty;

	}
}

/// <summary>
/// Kapselt die Konfiguration des Inputmoduls.
/// </summary>
internal sealed class SerializableSetting : IBosMonSerializable
{
	public int Value;

	/// <summary>
	/// Schreibt die Konfigurationsdaten.
	/// </summary>
	/// <param name="writer">Schreiberklasse, die verwendet werden soll.</param>
	/// <param name="info">Zusatzdaten, die vorliegen könnten oder null.</param>
	public void GetSerializedData(IBosMonSerializationWriter writer, IBosMonSerializationAdditionalInfo info)
	{
		writer.Begin();
		writer.Write("BreakTelegram", Value);
		writer.End();
	}

	/// <summary>
	/// Ruft den Namen des Elements ab, das die Konfiguration repräsentiert.
	/// </summary>
	/// <param name="info">Zusatzdaten zur Serialisierung, falls vorhanden, ansonsten <c>null</c>.</param>
	/// <returns>Elementname.</returns>
	public string GetSerializedObjectName(IBosMonSerializationAdditionalInfo info)
	{
		return "NetInput";
	}
}
