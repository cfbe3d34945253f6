using System;
using BosMon;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Data;
using BosMon.Data.Telegrams;

/// <summary>
/// Signalquelle, die aus demodulierten Tonsymbolen Fünftonfolgen erkennt
/// und daraus Telegramme erzeugt.
/// </summary>
internal sealed class ZveiReceiver : SourceConfiguration
{
	/// <summary>
	/// Anzahl der bisher erkannten Töne der laufenden Tonfolge.
	/// </summary>
	private int _toneCount;

	/// <summary>
	/// Noch nicht bestätigter, zu schwacher Ton.
	/// </summary>
	private RecordSnapshot _pendingTone;

	/// <summary>
	/// Zugeordneter Demodulator.
	/// </summary>
	private WaveDemodController _controller;

	/// <summary>
	/// Zuletzt erzeugtes Telegramm.
	/// </summary>
	private ZveiTelegram _lastTelegram;

	/// <summary>
	/// Zeitpunkt des Eintreffens von <i>_lastTelegram</i>.
	/// </summary>
	private long _lastTelegramTime;

	/// <summary>
	/// Töne der laufenden Tonfolge.
	/// </summary>
	private RecordSnapshot[] _tones = new RecordSnapshot[5];

	/// <summary>
	/// Schalter für die Auswertung durch den Decoder.
	/// </summary>
	private bool _enabled = true;

	/// <summary>
	/// Initialisiert eine neue Instanz der ZveiReceiver-Klasse.
	/// </summary>
	public ZveiReceiver() : base(true)
	{
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der ZveiReceiver-Klasse.
	/// </summary>
	/// <param name="id">Kennung der Quelle.</param>
	/// <param name="index">Index der Quelle.</param>
	public ZveiReceiver(int id, int index) : base(id, true, index)
	{
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der ZveiReceiver-Klasse aus einem Konfigurationsspeicher.
	/// </summary>
	/// <param name="storage">Der Konfigurationsspeicher.</param>
	public ZveiReceiver(IBosMonConfigurationStorage storage) : base(storage, true)
	{
	}

	/// <summary>
	/// Liefert die Typkennung dieser Quelle.
	/// </summary>
	public override string GetStringValue()
	{
		return ResourceStrings.GetString(1302173672);
	}

	/// <summary>
	/// Liest die Konfiguration und prüft die gespeicherte Typkennung.
	/// </summary>
	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		// A stored type identifier that differs from this class's one means the storage belongs to
		// another source type, and loading stops with an exception.
		if(this.Storage.ReadString(ResourceStrings.GetString(1302172635)) != ResourceStrings.GetString(1302173672))
			throw new BosMonInternalException();
	}

	/// <summary>
	/// Schreibt die Konfiguration samt Typkennung.
	/// </summary>
	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		// Without a storage only the base configuration is written.
		if(this.Storage != null)
			this.Storage.Write(ResourceStrings.GetString(1302172635), ResourceStrings.GetString(1302173672));
	}

	/// <summary>
	/// Liefert die Decoderart dieser Quelle.
	/// </summary>
	public override uint GetModuleId()
	{
		return 1u;
	}

	/// <summary>
	/// Liefert die Beschreibung der zu demodulierenden Signalquelle.
	/// </summary>
	public override string SourceDescription
	{
		get
		{
			IWaveSource source = this.FindWaveSource();
			if(source != null)
				return source.Description + ResourceStrings.GetString(1302173669);
			return ResourceStrings.GetString(1302173587);
		}
	}

	/// <summary>
	/// Liefert den zugeordneten Demodulator.
	/// </summary>
	public WaveDemodController GetSource()
	{
		return this._controller;
	}

	/// <summary>
	/// Ordnet einen Demodulator zu.
	/// </summary>
	/// <param name="controller">Der Demodulator.</param>
	public void SetSource(WaveDemodController controller)
	{
		this._controller = controller;
	}

	/// <summary>
	/// Liefert den Anbieter an Telegrammen.
	/// </summary>
	public override ITelegramInputProvider Provider
	{
		// Throws if no demodulator has been assigned through SetSource.
		get { return this._controller.GetNetworkProvider(); }
	}

	/// <summary>
	/// Liefert, ob die Auswertung eingeschaltet ist.
	/// </summary>
	public bool IsEnabled()
	{
		return this._enabled;
	}

	/// <summary>
	/// Schaltet die Auswertung ein oder aus und speichert die Konfiguration.
	/// </summary>
	/// <param name="enabled">Der neue Zustand.</param>
	public void SetEnabled(bool enabled)
	{
		this._enabled = enabled;
		// Each switch is persisted immediately, not only when the dialog is confirmed.
		this.WriteConfiguration();
	}

	/// <summary>
	/// Liefert eine Zeichenkettenrepräsentation dieser Instanz.
	/// </summary>
	/// <returns>Eine Zeichenkette, die diese Instanz repräsentiert.</returns>
	public override string ToString()
	{
		return ResourceStrings.GetString(1302173622);
	}

	/// <summary>
	/// Startet die Auswertung dieser Quelle.
	/// </summary>
	public override void RestoreDuration()
	{
		base.RestoreDuration();

		try
		{
			// Decoderkanal anmelden
			int retVal = PlatformInterop.GetProcessInfo((uint)this.GetState(), this.GetModuleId());
			if(retVal < 0)
				throw new BosMonInternalException(ResourceStrings.GetString(1302172525) + retVal.ToString());

			// Decoder einstellen
			retVal = PlatformInterop.AllocateMemory((uint)this.GetState(), this.GetModuleId(), 0u, (uint)(this._enabled ? 1 : 0));
			if(retVal < 0)
				throw new BosMonInternalException(ResourceStrings.GetString(1302172578) + retVal.ToString());
		}
		catch(Exception)
		{
			// Aufräumen
			base.ClearState();
			throw;
		}
	}

	/// <summary>
	/// Beendet die Auswertung dieser Quelle.
	/// </summary>
	public override void ClearState()
	{
		// Decoderkanal abmelden
		int retVal = PlatformInterop.GetThreadInfo((uint)this.GetState(), this.GetModuleId());
		// A negative return code aborts before base.ClearState, so the base state then stays set.
		if(retVal < 0)
			throw new BosMonInternalException(ResourceStrings.GetString(1302172428) + retVal.ToString());

		base.ClearState();
	}

	/// <summary>
	/// Verarbeitet eine Reihe neu demodulierter Tonsymbole.
	/// </summary>
	/// <param name="sender">Das auslösende Objekt.</param>
	/// <param name="e">Die Tonsymbole.</param>
	protected override void OnSourceChanged(object sender, TelegramBatchArgs e)
	{
		// Batches meant for another decoder type are ignored.
		if(e.clearMask != this.GetModuleId())
			return;

		// Priority is used as the number of valid items in the batch; only symbols with Frequency
		// below 14 are treated as tones.
		for(int i = 0; i < e.Priority; i++)
		{
			if(e.Items[i].Frequency < 14u)
				this.ProcessTone(e.Items[i], e.Timestamp);
		}
	}

	/// <summary>
	/// Fügt ein Tonsymbol in die laufende Tonfolge ein.
	/// </summary>
	/// <param name="sample">Das Tonsymbol.</param>
	/// <param name="offset">Zeitbasis des Tonsymbols.</param>
	private void ProcessTone(SymbolSample sample, long offset)
	{
		// The time of the tone is its duration plus the batch time base, so gaps between tones are
		// measured on one scale.
		RecordSnapshot tone = new RecordSnapshot((byte)sample.Frequency, sample.Amplitude, sample.Duration + offset);

		// Schwache Töne erst zusammen mit einem gleichen Nachfolger werten
		if(tone.mask < 2u)
		{
			// A weak tone (mask below 2) counts only when the same kind follows within 70 units;
			// the two masks are added, e.g. 1 + 1 = 2, and the earlier tone's timestamp is kept.
			if(this._pendingTone != null && this._pendingTone.kind == tone.kind && tone.timestamp - this._pendingTone.timestamp <= 70L)
			{
				this._pendingTone.mask += tone.mask;
				tone = this._pendingTone;
			}
			else
			{
				this._pendingTone = tone;
				return;
			}
		}
		// Any tone that reaches this point clears the waiting weak tone, even one of another kind.
		this._pendingTone = null;

		if(this._toneCount == 0)
		{
			// Eine Tonfolge beginnt nicht mit einem Sonderton
			if(tone.kind != 12 && tone.kind != 13)
			{
				this._tones[0] = tone;
				this._toneCount = 1;
			}
			return;
		}

		RecordSnapshot previous = this._tones[this._toneCount - 1];
		// The next tone must be later than the previous one and at most 130 units after it;
		// otherwise it begins a new sequence.
		if(tone.timestamp - previous.timestamp <= 130L && tone.timestamp > previous.timestamp)
		{
			// A differing kind is the next digit; the same kind only lengthens the previous tone,
			// so a held tone is never counted twice.
			if(previous.kind != tone.kind)
			{
				this._tones[this._toneCount] = tone;
				this._toneCount++;
				if(this._toneCount == 5)
				{
					// After five tones the sequence is evaluated and the counter reset, whether or
					// not a telegram results.
					this.EmitTelegram();
					this._toneCount = 0;
				}
			}
			else
			{
				// Gleicher Ton - fortgesetzt
				previous.mask += tone.mask;
			}
		}
		else
		{
			// Zeitlücke - neue Tonfolge beginnen
			if(tone.kind != 12 && tone.kind != 13)
			{
				this._tones[0] = tone;
				this._toneCount = 1;
				return;
			}
			// Kinds 12 and 13 after a gap cannot start a sequence, so the counter just drops to
			// zero.
			this._toneCount = 0;
		}
	}

	/// <summary>
	/// Erzeugt aus einer vollständigen Tonfolge ein Telegramm und meldet es weiter.
	/// </summary>
	private void EmitTelegram()
	{
		string address = string.Empty;
		for(int i = 0; i < 5; i++)
		{
			// Kinds 0 to 9 are digits; kind 12 repeats the previous digit, e.g. tones 2,12,4,5,6
			// give "22456". Kind 12 as first tone, or any other kind, drops the whole sequence
			// without a telegram.
			if(this._tones[i].kind < 10)
				address += this._tones[i].kind.ToString();
			else if(this._tones[i].kind == 12 && address.Length > 0)
				address += address[address.Length - 1].ToString();
			else
				return;
		}

		// Without a subscriber no telegram is built and the repeat memory is not updated.
		if(this.settings != null)
		{
			ZveiTelegram telegram = new ZveiTelegram(BosMon.Instance.Host.GetUniqueTimestamp(), address, 0u, this.Id, null);
			long now = Clock.ElapsedTicks();

			// Wiederholung derselben Adresse kurz nacheinander kennzeichnen
			if(this._lastTelegram != null && this._lastTelegram.Address == telegram.Address && now - this._lastTelegramTime <= 15000000L)
				telegram.SetFlag(1u);

			this.settings?.Invoke(this, new TelegramEventArgs2(telegram));
			this._lastTelegram = telegram;
			this._lastTelegramTime = now;
		}
	}
}
