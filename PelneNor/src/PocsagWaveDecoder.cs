/*
 * Decodes a stream of demodulated words into pager telegrams, keeps the decoder's settings, and
 * passes finished telegrams on. Batches arrive through OnSourceChanged, which feeds each word to
 * ProcessSample. ProcessSample builds up an address, a function, a check result and the message
 * text in shared fields, and EmitTelegram turns them into a PocsagTelegram and then clears them. A
 * finished telegram goes to the grouping handler if there is one, then to the repetition handler,
 * and only then to the settings event. RestoreDuration expects SetReceiver to have run first,
 * because it uses repetitionHandler without a null check.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Text;
using BosMon;
using BosMon.Data;
using BosMon.Data.Telegrams;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using PelneNor.RepeatitionHandling;
using PelneNor.TelegramGrouping;

internal sealed partial class PocsagWaveDecoder : SourceConfiguration
{
	private MessageFunction messageFunction = MessageFunction.Auto;

	private BaudRate baudRate = BaudRate.Baud1200;

	private bool isInverting = true;

	private WaveDemodController controller;

	private IPocsagRepeatitionHandler repetitionHandler;

	private TelegramGroupingConfiguration groupingConfiguration;

	private RangeAlarmConfiguration rangeAlarmConfiguration;

	private bool autoScan = true;

	private TelegramGroupingHandler groupingHandler;

	private RangeAlarmMonitor rangeAlarmMonitor;

	private string baudRateText;

	private bool rawCharacters;

	private DecodeMode decodeMode;

	/// <summary>
	/// The value -1 in checkResult, address and function means that part of the current telegram
	/// has not arrived yet; ProcessSample fills them in the order address, function, check result.
	/// </summary>
	private int checkResult = -1;

	private int address = -1;

	private int function = -1;

	/// <summary>
	/// Holds undecoded alpha bits; only its low bitCount bits are still unread.
	/// </summary>
	private int bitBuffer;

	private int bitCount;

	/// <summary>
	/// ReadConfiguration resets this to 1000 when the stored value is outside 900–1100.
	/// </summary>
	private int characterTolerance = 1000;

	private uint channelId;

	private StringBuilder messageText = new StringBuilder();

	private int successCount;

	private int errorCount;

	public override IBosMonConfigurationStorage Storage
	{
		get
		{
			return base.Storage;
		}
		set
		{
			// The base storage is set first; the grouping and range-alarm settings then bind to
			// their own sections of the new storage.
			base.Storage = value;
			groupingConfiguration.Storage = value.GetSection("TelegramGrouping");
			rangeAlarmConfiguration.Storage = value.GetSection("RangeAlarm");
		}
	}

	public TelegramGroupingConfiguration GetGroupingConfiguration()
	{
		return groupingConfiguration;
	}

	public RangeAlarmConfiguration GetRangeAlarmConfiguration()
	{
		return rangeAlarmConfiguration;
	}

	public BaudRate GetBaudRate()
	{
		return baudRate;
	}

	public void SetBaudRate(BaudRate value)
	{
		// Compared before the assignment so that RaiseItemModified fires only on a real change,
		// while the text, channel id and storage are refreshed every time.
		bool flag = baudRate != value;
		baudRate = value;
		UpdateBaudRateInfo();
		WriteConfiguration();
		if (flag)
		{
			RaiseItemModified();
		}
	}

	public bool GetSquelchEnabled()
	{
		return autoScan;
	}

	public void SetSquelchEnabled(bool value)
	{
		autoScan = value;
		WriteConfiguration();
	}

	public int GetSignalThreshold()
	{
		return characterTolerance;
	}

	public void SetSignalThreshold(int value)
	{
		characterTolerance = value;
		WriteConfiguration();
	}

	public MessageFunction GetMessageFunction()
	{
		return messageFunction;
	}

	public void SetMessageFunction(MessageFunction value)
	{
		messageFunction = value;
		WriteConfiguration();
	}

	public DecodeMode GetDecodeMode()
	{
		return decodeMode;
	}

	public void SetDecodeMode(DecodeMode value)
	{
		decodeMode = value;
		WriteConfiguration();
	}

	public bool GetErrorCorrection()
	{
		return isInverting;
	}

	public void SetErrorCorrection(bool value)
	{
		isInverting = value;
		WriteConfiguration();
	}

	public bool GetRawCharacters()
	{
		return rawCharacters;
	}

	public void SetRawCharacters(bool value)
	{
		rawCharacters = value;
		WriteConfiguration();
	}

	[SpecialName]
	public override uint GetModuleId()
	{
		return channelId;
	}

	public PocsagWaveDecoder()
		: base(enumFlag: true)
	{
		groupingConfiguration = new TelegramGroupingConfiguration();
		rangeAlarmConfiguration = new RangeAlarmConfiguration();
		UpdateBaudRateInfo();
	}

	public PocsagWaveDecoder(IBosMonConfigurationStorage storage)
		: base(storage, enumFlag: true)
	{
		groupingConfiguration = new TelegramGroupingConfiguration(storage.GetSection("TelegramGrouping"));
		rangeAlarmConfiguration = new RangeAlarmConfiguration(storage.GetSection("RangeAlarm"));
	}

	public override string SourceDescription
	{
		get
		{
			IWaveSource waveSource = FindWaveSource();
			if (waveSource != null)
			{
				return waveSource.Description + " - " + baudRateText;
			}
			return "PelneNor: " + baudRateText;
		}
	}

	public override ITelegramInputProvider Provider => controller.GetSerialProvider();

	public WaveDemodController GetReceiver2()
	{
		return controller;
	}

	public void SetReceiver(WaveDemodController value)
	{
		controller = value;
		if (repetitionHandler == null)
		{
			repetitionHandler = PocsagRepeatitionManager.CreateHandler();
		}
	}

	public int GetSuccessCount()
	{
		return successCount;
	}

	public int GetErrorCount()
	{
		return errorCount;
	}

	public float ReadSignalLevel()
	{
		uint pvValue = 0u;
		// The raw value comes back in hundredths, so 4550 reads as 45.5; a negative status is
		// thrown as an error.
		int num = PlatformInterop.ProtectMemory((uint)GetState(), GetModuleId(), 6u, ref pvValue);
		if (num < 0)
		{
			throw new BosMonInternalException("IQDemodPlugin.GetSpecificSoundcardStatistics: Error while querying the correlation level, status=" + num);
		}
		return pvValue / 100f;
	}

	public override string GetStringValue()
	{
		return ResourceStrings.GetString(1302171755);
	}

	public override string ToString()
	{
		return baudRateText;
	}

	public override void RestoreDuration()
	{
		// Subscribed first so that the catch block below can always detach it through
		// DetachHandlers.
		repetitionHandler.TelegramEvent += OnRepeatedTelegram;
		try
		{
			int num;
			if (groupingConfiguration.Enabled)
			{
				groupingHandler = new TelegramGroupingHandler(groupingConfiguration, true);
				groupingHandler.TelegramEvent += OnGroupedTelegram;
				groupingHandler.Start();
			}
			if (rangeAlarmConfiguration.Enabled)
			{
				rangeAlarmMonitor = new RangeAlarmMonitor(Id, GetDuration(), rangeAlarmConfiguration);
				rangeAlarmMonitor.Start();
			}
			base.RestoreDuration();
			// A negative status here means the source is not ready yet, so no demodulator
			// parameters are written.
			num = PlatformInterop.GetProcessInfo((uint)GetState(), GetModuleId());
			if (num >= 0)
			{
				// Parameters 3, 1, 4 and 5 are written in this order; the first one that fails
				// throws, and the catch block undoes the setup.
				if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 3u, isInverting ? 1u : 0u)) < 0)
				{
					throw new BosMonInternalException("DemodWave, error while setting demodulator parameter, status=" + num);
				}
				if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 1u, ToFunctionBits(messageFunction))) < 0)
				{
					throw new BosMonInternalException("DemodWave, error while setting demodulator parameter, status=" + num);
				}
				if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 4u, (uint)characterTolerance)) < 0)
				{
					throw new BosMonInternalException("DemodWave, error while setting demodulator parameter, status=" + num);
				}
				if ((num = PlatformInterop.AllocateMemory((uint)GetState(), GetModuleId(), 5u, autoScan ? 1u : 0u)) < 0)
				{
					throw new BosMonInternalException("DemodWave, error while setting demodulator parameter, status=" + num);
				}
				return;
			}
			throw new BosMonInternalException("DemodWave, WaveSource not created yet, cannot determine WaveFormat, status=" + num);
		}
		catch (Exception)
		{
			// On any failure the handlers are detached, the base state is cleared and the
			// exception is rethrown, so a failed start leaves no subscribed grouping or
			// range-alarm monitor.
			DetachHandlers();
			base.ClearState();
			throw;
		}
	}

	private void DetachHandlers()
	{
		repetitionHandler.TelegramEvent -= OnRepeatedTelegram;
		if (groupingHandler != null)
		{
			groupingHandler.TelegramEvent -= OnGroupedTelegram;
			groupingHandler.Stop();
			groupingHandler = null;
		}
		if (rangeAlarmMonitor != null)
		{
			rangeAlarmMonitor.Stop();
			rangeAlarmMonitor = null;
		}
	}

	public override void ReadConfiguration()
	{
		// Storage saved by another format is rejected before anything is read.
		if (Storage.ReadString("Format") != "PelneNor")
		{
			throw new BosMonInternalException();
		}
		base.ReadConfiguration();
		// Uses the same codes as WriteConfiguration: 1 is Numeric, 2 is Alpha, and any other
		// value, including 0, falls back to Auto.
		switch (Storage.ReadInteger("CodeWord"))
		{
		case 1:
			messageFunction = MessageFunction.Numeric;
			break;
		case 2:
			messageFunction = MessageFunction.Alpha;
			break;
		default:
			messageFunction = MessageFunction.Auto;
			break;
		}
		// Only 512 and 2400 are recognised; anything else, for example 9600, becomes 1200.
		switch (Storage.ReadInteger("Baudrate"))
		{
		case 512:
			baudRate = BaudRate.Baud512;
			break;
		case 2400:
			baudRate = BaudRate.Baud2400;
			break;
		default:
			baudRate = BaudRate.Baud1200;
			break;
		}
		UpdateBaudRateInfo();
		decodeMode = Storage.ReadEnum("ProtoResult", DecodeMode.Alpha);
		isInverting = Storage.ReadBoolean("IsInverting", defaultValue: true);
		characterTolerance = Storage.ReadInteger("CharacterTolerance");
		autoScan = Storage.ReadBoolean("AutoScan");
		rawCharacters = Storage.ReadBoolean("When2FailedAddAsAlphaChar");
		// For example, a stored 0 or 1200 falls outside 900–1100 and becomes 1000.
		if (characterTolerance < 900 || characterTolerance > 1100)
		{
			characterTolerance = 1000;
		}
	}

	protected override void PrepareConfiguration()
	{
		base.PrepareConfiguration();
		MigrateLegacyGrouping();
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		// With no storage attached only the base settings are written, so the setters can run
		// before storage exists.
		if (Storage != null)
		{
			Storage.Write("Format", "PelneNor");
			if (messageFunction == MessageFunction.Auto)
			{
				Storage.Write("CodeWord", 0);
			}
			else if (messageFunction == MessageFunction.Numeric)
			{
				Storage.Write("CodeWord", 1);
			}
			else if (messageFunction == MessageFunction.Alpha)
			{
				Storage.Write("CodeWord", 2);
			}
			if (baudRate == BaudRate.Baud512)
			{
				Storage.Write("Baudrate", 512);
			}
			else if (baudRate == BaudRate.Baud1200)
			{
				Storage.Write("Baudrate", 1200);
			}
			else if (baudRate == BaudRate.Baud2400)
			{
				Storage.Write("Baudrate", 2400);
			}
			Storage.Write("ProtoResult", (int)decodeMode);
			Storage.Write("IsInverting", isInverting);
			Storage.Write("CharacterTolerance", characterTolerance);
			Storage.Write("AutoScan", autoScan);
			Storage.Write("When2FailedAddAsAlphaChar", rawCharacters);
		}
	}

	private void OnGroupedTelegram(object sender, TelegramEventArgs e)
	{
		try
		{
			if (repetitionHandler != null)
			{
				// Grouped telegrams still go through repetition handling when a repetition handler
				// exists.
				repetitionHandler.AddTelegram((PocsagTelegram)e.Telegram);
			}
			else
			{
				settings?.Invoke(this, new TelegramEventArgs2(e.Telegram));
			}
		}
		catch (Exception exception)
		{
			BosMonLog.WriteException(LogSeverity.Melder, "D", "Das Ereignis Wave_TelegrammVerarbeiten hat einen Fehler abgewiesen.", exception);
		}
	}

	private void OnRepeatedTelegram(object sender, TelegramEventArgs e)
	{
		try
		{
			settings?.Invoke(this, new TelegramEventArgs2(e.Telegram));
		}
		catch (Exception exception)
		{
			BosMonLog.WriteException(LogSeverity.Melder, "D", "Das Ereignis DemodWave_TelegrammVerarbeiten hat einen Fehler abgewiesen.", exception);
		}
	}

	protected override void OnSourceChanged(object sender, TelegramBatchArgs args)
	{
		try
		{
			// Batches for another channel id are ignored; the id comes from UpdateBaudRateInfo.
			if (args.clearMask != GetModuleId())
			{
				return;
			}
			for (int i = 0; i < args.Priority; i++)
			{
				// The second argument counts down to 0 for the last item, which lets ProcessSample
				// finish a pending telegram at the end of each batch.
				ProcessSample(args.Items[i], args.Priority - i - 1);
			}
		}
		catch (Exception exception)
		{
			BosMonLog.WriteException(LogSeverity.Melder, "D", "Das Ereignis POCSAG_NeuerDatensatz hat einen Fehler abgewiesen.", exception);
		}
	}

	internal uint ToFunctionBits(MessageFunction value)
	{
		// Auto and any unknown value both map to 0.
		switch (value)
		{
		default:
			return 0u;
		case MessageFunction.Auto:
			return 0u;
		case MessageFunction.Alpha:
			return 1u;
		case MessageFunction.Numeric:
			return 2u;
		}
	}

	private void MigrateLegacyGrouping()
	{
		// If any legacy key is missing, no legacy values are imported; an older section named
		// DemodWaveWiX is only renamed to TelegramGrouping when it exists.
		if (!Storage.ContainsKey("POCSAG_WixEnabled") || !Storage.ContainsKey("POCSAG_WixTimeout") || !Storage.ContainsKey("POCSAG_WixStopRics") || !Storage.ContainsKey("POCSAG_WixTimeout") || !Storage.ContainsKey("POCSAG_WixStartRics"))
		{
			if (Storage.SectionExists("DemodWaveWiX"))
			{
				Storage.GetSection("DemodWaveWiX").Name = "TelegramGrouping";
			}
			return;
		}
		if (!Storage.SectionExists("TelegramGrouping"))
		{
			Storage.AddSection("TelegramGrouping");
		}
		groupingConfiguration = new TelegramGroupingConfiguration(Storage.GetSection("TelegramGrouping"));
		groupingConfiguration.Enabled = Storage.ReadBoolean("POCSAG_WixEnabled");
		string text = Storage.ReadString("POCSAG_WixStartRics");
		// An empty list is stored as null rather than as an array holding one empty string; "1,2"
		// becomes two entries.
		if (text.Length > 0)
		{
			groupingConfiguration.StartRics = text.Split(',');
		}
		else
		{
			groupingConfiguration.StartRics = null;
		}
		text = Storage.ReadString("POCSAG_WixStopRics");
		if (text.Length > 0)
		{
			groupingConfiguration.StopRics = text.Split(',');
		}
		else
		{
			groupingConfiguration.StopRics = null;
		}
		int num = Storage.ReadInteger("POCSAG_WixTimeout");
		// A missing or non-positive timeout becomes 6000.
		if (num <= 0)
		{
			num = 6000;
		}
		groupingConfiguration.Timeout = num;
	}

	private void UpdateBaudRateInfo()
	{
		// The channel id chosen here is what OnSourceChanged compares against each batch's
		// clearMask.
		switch (baudRate)
		{
		case BaudRate.Baud512:
			baudRateText = "600 bit / s";
			channelId = 4u;
			break;
		case BaudRate.Baud1200:
			baudRateText = "1200 bit / s";
			channelId = 8u;
			break;
		case BaudRate.Baud2400:
			baudRateText = "2400 bit / s";
			channelId = 16u;
			break;
		}
	}

	/// <summary>
	/// Reverses the bit order of a byte by swapping nibbles, then bit pairs, then single bits; for
	/// example 0x01 becomes 0x10, then 0x40, then 0x80.
	/// </summary>
	private byte ReverseBits8(byte value)
	{
		int num = value & 0xF0;
		int num2 = value & 0xF;
		int num3 = ((num2 << 4) & 0xF0) | ((num >> 4) & 0xF);
		int num4 = ((num3 << 2) & 0xCC) | ((num3 >> 2) & 0x33);
		int num5 = ((num4 << 1) & 0xAA) | ((num4 >> 1) & 0x55);
		return (byte)num5;
	}

	/// <summary>
	/// Reverses four bits in the same way: 0x1 becomes 0x4 after the pair swap and 0x8 after the
	/// single-bit swap.
	/// </summary>
	private byte ReverseBits4(byte value)
	{
		int num = value & 0xC;
		int num2 = value & 3;
		int num3 = ((num2 << 2) & 0xC) | ((num >> 2) & 3);
		int num4 = ((num3 << 1) & 0xA) | ((num3 >> 1) & 5);
		return (byte)num4;
	}

	private void ProcessSample(SymbolSample sample, int remaining)
	{
		if (address < 0)
		{
			// A nonzero result from this mask, read as a positive long, marks an address word, and
			// its low 21 bits are the address; until such a word arrives, every other word is
			// dropped.
			if ((long)(sample.Frequency & 0xFFFFFFFF80000000uL) > 0L)
			{
				address = (int)(sample.Frequency & 0x1FFFFFu);
			}
			return;
		}
		if ((long)(sample.Frequency & 0xFFFFFFFF80000000uL) > 0L)
		{
			// A new address ends the current telegram: it is sent if its function and check result
			// are known, and otherwise thrown away.
			if (function >= 0 && checkResult >= 0)
			{
				EmitTelegram();
			}
			else
			{
				function = -1;
				checkResult = -1;
				messageText = new StringBuilder();
			}
			address = (int)(sample.Frequency & 0x1FFFFFu);
		}
		else if (function < 0)
		{
			function = (int)sample.Frequency;
		}
		else if (checkResult < 0)
		{
			checkResult = (int)sample.Frequency;
		}
		else if (decodeMode == DecodeMode.Alpha)
		{
			// Each data word adds 20 bits. Seven-bit characters are taken from the top, so the
			// first word gives 2 characters with 6 bits left over, and the next gives 3 with 5
			// left over. At most 26 bits are pending, so the int holds them.
			bitBuffer = (bitBuffer << 20) | ((int)sample.Frequency & 0xFFFFF);
			bitCount += 20;
			while (bitCount >= 7)
			{
				bitCount -= 7;
				// The 7 bits are shifted up by one and reversed as a byte, which reverses them
				// within 7 bits; for example 0b0000011 becomes 0x06 and then 0x60.
				byte b = ReverseBits8((byte)(((bitBuffer >> bitCount) & 0x7F) << 1));
				// The unsigned compare keeps only printable values 32–126 unless raw characters
				// are enabled; a 0 or 4 ends the message early, and other values are skipped.
				if (rawCharacters || ((uint)(b - 32) <= 94u && b <= 126))
				{
					messageText.Append(controller.GetCharacterTable().Get(b));
				}
				else if (b == 0 || b == 4)
				{
					EmitTelegram();
					break;
				}
			}
		}
		else
		{
			// Numeric words are not carried over: each word's 20 bits give exactly 5 four-bit
			// digits, each bit-reversed before it is mapped to a character.
			bitBuffer = (int)sample.Frequency & 0xFFFFF;
			bitCount = 20;
			while (bitCount >= 4)
			{
				bitCount -= 4;
				byte digit = ReverseBits4((byte)((bitBuffer >> bitCount) & 0xF));
				messageText.Append(CharMapper.MapToChar(digit));
			}
		}
		// At the end of a batch, a telegram with all its header parts is sent even when no new
		// address follows it.
		if (remaining == 0 && checkResult >= 0 && address >= 0 && function >= 0)
		{
			EmitTelegram();
		}
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method are dropped from builds where
	/// DEBUG is not defined.
	/// </summary>
	[Conditional("DEBUG")]
	public void InjectTestTelegram(int ric, int functionValue, string text)
	{
		checkResult = 0;
		address = ric;
		function = functionValue;
		messageText.Append(text);
		EmitTelegram();
	}

	private void EmitTelegram()
	{
		try
		{
			// Counts follow the check result: 0 is a success and any other value is an error, even
			// when no listener is attached.
			if (checkResult == 0)
			{
				successCount++;
			}
			else
			{
				errorCount++;
			}
			if (settings != null)
			{
				// The function number becomes a letter, so 0 is 'a' and 3 is 'd'.
				char functionChar = (char)(function + 97);
				uint num = 0u;
				if (checkResult == 0)
				{
					num |= 0x100000u;
				}
				else
				{
					num |= 0x200000u;
				}
				// The address is padded to 7 digits, so 1234 becomes "0001234"; numeric text is
				// trimmed, while alpha text keeps its spaces.
				PocsagTelegram telegram = new PocsagTelegram(Instance.Host.GetUniqueTimestamp(), address.ToString().PadLeft(7, '0'), decodeMode == DecodeMode.Alpha ? messageText.ToString() : messageText.ToString().Trim(), functionChar.ToString(), num, Id, null);
				if (groupingHandler != null)
				{
					groupingHandler.AddTelegram(telegram);
				}
				else if (repetitionHandler != null)
				{
					repetitionHandler.AddTelegram(telegram);
				}
				else
				{
					settings?.Invoke(this, new TelegramEventArgs2(telegram));
				}
			}
		}
		finally
		{
			// Runs even if building or sending the telegram throws, so the next word always starts
			// a fresh telegram; bitBuffer is left as it is, but with bitCount at 0 its old bits
			// are never read.
			checkResult = -1;
			function = -1;
			address = -1;
			bitCount = 0;
			messageText = new StringBuilder();
		}
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			// These defaults are added to the base class's variables and match the fallbacks in
			// ReadConfiguration, such as a Baudrate of 1200 and a CharacterTolerance of 1000.
			return ArrayEx.Merge(base.IntVariables, new TKeyVal<int>[5]
			{
				new TKeyVal<int>("CodeWord", 0),
				new TKeyVal<int>("IsInverting", 1),
				new TKeyVal<int>("CharacterTolerance", 1000),
				new TKeyVal<int>("Baudrate", 1200),
				new TKeyVal<int>("ProtoResult", 0)
			});
		}
	}

	public override TKeyVal<bool>[] BoolVariables
	{
		get
		{
			// AutoScan defaults to on and raw characters to off, the same as the field defaults.
			return ArrayEx.Merge(base.BoolVariables, new TKeyVal<bool>[2]
			{
				new TKeyVal<bool>("AutoScan", val: true),
				new TKeyVal<bool>("When2FailedAddAsAlphaChar", val: false)
			});
		}
	}

	public override TKeyVal<bool>[] Sections
	{
		get
		{
			// Declares the two subsections that the Storage setter and the storage constructor
			// bind to.
			return ArrayEx.Merge(base.Sections, new TKeyVal<bool>[2]
			{
				new TKeyVal<bool>("TelegramGrouping", val: true),
				new TKeyVal<bool>("RangeAlarm", val: true)
			});
		}
	}
}
