/*
 * Parses one text line per call into a POCSAG telegram and passes it to subscribed handlers. Fixed
 * columns give the layout: a date and time in the first 17 characters, an address field after
 * them, and the message text from column 60. The address is resolved through the source's address
 * dictionary into a seven-character address and a divi letter. Special characters are mapped to
 * German letters, and control characters are replaced through the translation table. The
 * constructor throws if the source or the translation table is null.
 */
using System;
using System.Text;
using BosMon.Data;
using BosMon.Data.Processors;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Utils;
using BosMon.Log;
using PelneNor;
using PelneNor.RangeAlarm;
using PelneNor.RepeatitionHandling;
using PelneNor.TelegramGrouping;

/**
 * Class for reading and translating messages from a serial input 
 */
internal sealed class PocsagTelegramParser : IOutputSink
{
	private FileSetting					  _source;
	private ITelegramEventProcessor		  _eventProcessor;
	private IPocsagTranslationTable       _translationTable;

	/** Handler for notification events of new telegrams */
	private EventHandler<TelegramEventArgs>	_telegramEventHandler;

	/**
	 * Constructor
	 */
	public PocsagTelegramParser(FileSetting source)
	{
		// Starting with an empty delegate means the call in ReceiveMessage still has a target
		// after every added handler has been removed.
		_telegramEventHandler = (a, b) => { };

		if (source == null)
			throw new BosMonArgumentNullException();

		// The processor is used here only to supply unique timestamps when the source asks for
		// them.
		_eventProcessor = BosMon.BosMonClasses.Host.GetEventProcessor<BosMon.Data.Processors.ITelegramEventProcessor>("TelegramSerialInput");
		_translationTable = PelneNorPlugin.TranslationTable;

		if (_translationTable == null)
			throw new BosMonInternalException("No translation table given!");


		_source = source;
    }

	/**
	 * Adds a handler for new telegrams
	 */
	public void AddTelegramEventHandler(EventHandler<TelegramEventArgs> value)
	{
		_telegramEventHandler += value;
	}

	/**
	 * Removes a handler for new telegrams
	 */
	public void RemoveTelegramEventHandler(EventHandler<TelegramEventArgs> value)
	{
		_telegramEventHandler -= value;
	}

	/// <summary>
	/// Interface subscribers and direct callers of the add and remove methods share one delegate.
	/// </summary>
	event EventHandler<TelegramEventArgs> IOutputSink.Telegram { add => AddTelegramEventHandler(value); remove => RemoveTelegramEventHandler(value); }

	/// <summary>
	/// Test lines go through the same parsing and validation as lines received from the port.
	/// </summary>
	void IOutputSink.SendTestTelegram(string line) => ReceiveMessage(line);

	/**
	 * Translates raw data
	 */
	public static string TranslateControlCharacters(string data, IPocsagTranslationTable translationTable)
	{
		StringBuilder text = new StringBuilder(data);

		// Length is read on each pass because replacements can make the text longer or shorter.
		for (int i = 0; i < text.Length; i++)
		{
			char ch = text[i];

			switch (ch)
			{
				case '@': // 0x40                      
					text[i] = '§'; break;

				case '[':
					text[i] = 'Ä'; break;

				case '\\':
					text[i] = 'Ö'; break;

				case ']':
					text[i] = 'Ü'; break;

				case '{':
					text[i] = 'ä'; break;

				case '|':
					text[i] = 'ö'; break;

				case '}':
					text[i] = 'ü'; break;

				case '~':
					text[i] = 'ß'; break;


				default:
					if (char.IsControl(ch))
					{
						String chr = translationTable.Get((byte)ch);
						text.Remove(i, 1).Insert(i, chr);
						// Moves the index past the inserted text so it is not scanned again. For a
						// 3-character replacement at i=5, i becomes 7, and the loop then continues
						// at 8. For an empty replacement, i drops by one, so the following
						// character is still checked.
						i += chr.Length-1;
					}
					break;
			}

		}

		return text.ToString();
	}

	/**
	 * Converts a time string to a long time
	 */
	private bool TryGetTime(string date, out long time)
	{
		DateTime dt;
		// An invariant-free parse with exact format, e.g. "05.03.21 14:07:09". With a null
		// provider the current culture is used. Ticks are local, not UTC.
		if (DateTime.TryParseExact(date, "dd.MM.yy HH:mm:ss", null, System.Globalization.DateTimeStyles.None, out dt))
		{
			time = dt.Ticks;
			return true;
		}

		time = 0;
		return false;
	}

	public void ReceiveMessage(string telegram)
	{
		const int date = 17;
		const int sep = 40;

		// Index 8 must hold the space between date and time, and index 17 the space before the
		// address. Example: "05.03.21 14:07:09 1234567A".
		if (telegram.Length < 19 || telegram[8] != ' ' || telegram[17] != ' ')
		{
			BosMonLog.WriteLine(LogSeverity.eERROR, "TelegramReaderBase.cs", "ThreadMainLoop", "Malformed data: "+telegram+" (Length="+telegram.Length+")" );
			return;
		}

		// convert date
		string datetime = telegram.Substring(0, date);
		long timestamp;

		if (!TryGetTime(datetime, out timestamp))
		{
			BosMonLog.WriteLine(LogSeverity.eERROR, "TelegramReaderBase.cs", "ThreadMainLoop", "Malformed data: " + telegram + " (Length=" + telegram.Length + ")");
			return;
		}

		// get address
		string addressString;

		// The address field spans indices 18 to 38, which is 21 characters (40-17-2). A shorter
		// line yields the rest of the line instead.
		if (telegram.Length < sep)
			addressString = telegram.Substring(date+1).Trim();
		else
			addressString = telegram.Substring(date+1, sep-date-2).Trim();

		string addressStringShort = string.Empty;
		string diviStringShort = string.Empty;

		addressString = TranslateControlCharacters(addressString, _translationTable);

		if (addressString.Length > 0)
		{
			// The last character is kept as a lowercase divi candidate, and the remainder as a
			// short address.
			addressStringShort = addressString.Substring(0, addressString.Length - 1);
			diviStringShort = addressString.Substring(addressString.Length - 1).ToLower();
		}

		// get address and divi numbers
		string value;
		string divi;

		// The four lookups are tried in order and the first match wins. An 8-character value
		// supplies its own divi. In the other cases the divi comes from the line and must be 'a'
		// to 'd'.
		if (_source.GetSources().ContainsKey(addressString) && (value = _source.GetSources()[addressString]).Length == 8)
		{
			// format is 7 digit address + divi code at the end
			divi = value.Substring(7, 1).ToLower();
			value = value.Substring(0, 7);
		}
		else
		if (_source.GetSources().ContainsKey(addressString) && (value = _source.GetSources()[addressString]).Length == 7 && diviStringShort.Length == 1 && diviStringShort[0] >= 'a' && diviStringShort[0] <= 'd')
		{
			// format is 7 digit address
			divi = diviStringShort;
		}
		else
		if (_source.GetSources().ContainsKey(addressString + "0") && (value = _source.GetSources()[addressString + "0"]).Length == 8 && diviStringShort.Length == 1 && diviStringShort[0] >= 'a' && diviStringShort[0] <= 'd')
		{
			// format is 7 digit address + 0
			divi = diviStringShort;
			value = value.Substring(0, 7);
		}
		else
		if (_source.GetSources().ContainsKey(addressStringShort) && (value = _source.GetSources()[addressStringShort]).Length == 7 && diviStringShort.Length == 1 && diviStringShort[0] >= 'a' && diviStringShort[0] <= 'd')
		{
			// format is 6 digit pager address
			divi = diviStringShort;
		}
		else
		{
			// A line whose address matches none of the forms is logged and dropped.
			BosMonLog.WriteLine(LogSeverity.eERROR, "TelegramReaderBase.cs", "ThreadMainLoop", "Invalid source for address=" + addressString + ", search for s/n ");
			return;
		}

		// parse message
		String message;

		// Lines of 60 characters or fewer produce an empty message.
		if (telegram.Length > 60)
		{
			message = telegram.Substring(60);
			message = TranslateControlCharacters(message, _translationTable);
		}
		else
			message = string.Empty;

		// create and queue event
		PocsagTelegram t = new PocsagTelegram(_source.IsUniqueTimestampEnabled() ? _eventProcessor.GetUniqueTimestamp() : timestamp, value, message, divi, 0, _source.GetId(), null);
		// When unique timestamps are enabled, the processor's value replaces the parsed time.
		// Handlers run on the caller's thread.
		_telegramEventHandler(this, new TelegramEventArgs(t));
	}

	/// <summary>
	/// Nothing is buffered between calls, so there is nothing to flush.
	/// </summary>
	public void Flush()
	{
	}
}
