/*
 * Holds the settings of one serial telegram input and keeps them in step with a BosMon
 * configuration storage. Each Set method updates its field and then writes the value under a fixed
 * storage key through WriteIfNotNull. ReadConfiguration loads every field back and replaces
 * invalid parity or stop-bit codes with defaults; WriteConfiguration writes all fields at once.
 * Range-alarm and telegram-grouping settings live in nested storage sections that
 * ReadConfiguration rebuilds. The Variables and Sections properties declare each key with its
 * default, merged with the lists of the base class.
 */
using System;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using BosMon;
using BosMon.Prefs;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using PelneNor.TelegramGrouping;

internal sealed class SerialSettings : BosMonConfiguration, IBosMonConfigurationTemplate, ConfigSnapshot
{
	/// <summary>
	/// Given a fresh id by the parameterless constructor; CopyFrom leaves it untouched, so a copy
	/// keeps its own id.
	/// </summary>
	private int instanceId;

	private bool reverseLogic;

	private Parity parity;

	private bool autoStart;

	private TelegramGroupingConfiguration telegramGrouping;

	private RangeAlarmConfiguration rangeAlarm;

	private bool enabled = true;

	private StopBits stopBits = StopBits.One;

	private int baudRate = 38400;

	private string label = StringTable.atm(-1339912204);

	private string identifier = string.Empty;

	private int frequency = 174000;

	private int signalingRate = 1200;

	private bool visible = true;

	/// <summary>
	/// Used when there is no storage yet: creates a new id and empty range-alarm and grouping
	/// settings.
	/// </summary>
	public SerialSettings()
	{
		instanceId = Misc.CreateUID();
		telegramGrouping = new TelegramGroupingConfiguration();
		rangeAlarm = new RangeAlarmConfiguration();
	}

	/// <summary>
	/// This class does not create the two nested settings objects here; ReadConfiguration sets
	/// them, so GetRangeAlarm, GetTelegramGrouping and CopyFrom need it to have run first.
	/// </summary>
	public SerialSettings(IBosMonConfigurationStorage storage)
		: base(storage)
	{
	}

	/// <summary>
	/// The ConfigSnapshot view goes through the same getters and setters, so setting a value
	/// through it also persists it.
	/// </summary>
	int ConfigSnapshot.InstanceId { get => GetInstanceId(); set => SetInstanceId(value); }
	string ConfigSnapshot.DeviceName { get => GetLabel(); set => SetLabel(value); }
	string ConfigSnapshot.HostAddress { get => GetIdentifier(); set => SetIdentifier(value); }
	bool ConfigSnapshot.IsEnabled { get => GetEnabled(); set => SetEnabled(value); }

	public Parity GetParity()
	{
		return parity;
	}

	public void SetParity(Parity value)
	{
		parity = value;
		// Parity is stored as its integer enum code, which TryParseParity maps back on read.
		WriteIfNotNull("Parity", ParityToInt(value));
	}

	public StopBits GetStopBits()
	{
		return stopBits;
	}

	public void SetStopBits(StopBits value)
	{
		stopBits = value;
		WriteIfNotNull("StopBits", StopBitsToInt(value));
	}

	public string GetLabel()
	{
		return label;
	}

	public void SetLabel(string value)
	{
		label = value;
		WriteIfNotNull("PacketSeparatorHex", value);
	}

	public bool GetReverseLogic()
	{
		return reverseLogic;
	}

	public void SetReverseLogic(bool value)
	{
		reverseLogic = value;
		WriteIfNotNull("ApplyRangeAlarms", value);
	}

	public int GetInstanceId()
	{
		return instanceId;
	}

	public void SetInstanceId(int value)
	{
		instanceId = value;
		WriteIfNotNull("UID", value);
	}

	public bool GetEnabled()
	{
		return enabled;
	}

	public void SetEnabled(bool value)
	{
		enabled = value;
		WriteIfNotNull("AutoConnect", value);
	}

	public int GetBaudRate()
	{
		return baudRate;
	}

	public void SetBaudRate(int value)
	{
		baudRate = value;
		WriteIfNotNull("BaudRate", value);
	}

	public string GetIdentifier()
	{
		return identifier;
	}

	public void SetIdentifier(string value)
	{
		identifier = value;
		WriteIfNotNull("ConfigFileName", value);
	}

	public int GetFrequency()
	{
		return frequency;
	}

	public void SetFrequency(int value)
	{
		frequency = value;
		WriteIfNotNull("ReadTimeout", value);
	}

	public int GetSignalingRate()
	{
		return signalingRate;
	}

	public void SetSignalingRate(int value)
	{
		signalingRate = value;
		WriteIfNotNull("WriteTimeout", value);
	}

	/// <summary>
	/// Builds a per-input JSON file name in the application data folder from the identifier.
	/// </summary>
	public string GetDataFilePath()
	{
		string result;
		// When ParsePortType returns 0, the whole identifier is used; otherwise its out value is
		// used.
		if (PortConnectionBase.ParsePortType(identifier, out result) == 0)
		{
			result = identifier;
		}
		// Dots and colons become underscores, so an identifier "a.b:c" gives
		// "serial_input_a_b_c.json".
		result = result.Replace('.', '_').Replace(':', '_');
		return BosMonEnvironment.AppDataPath + "\\serial_input_" + result + ".json";
	}

	public bool GetAutoStart()
	{
		return autoStart;
	}

	public void SetAutoStart(bool value)
	{
		autoStart = value;
		WriteIfNotNull("DisableDtrEnable", value);
	}

	public bool GetVisible()
	{
		return visible;
	}

	public void SetVisible(bool value)
	{
		visible = value;
		WriteIfNotNull("DetectReadBlockSize", value);
	}

	public RangeAlarmConfiguration GetRangeAlarm()
	{
		return rangeAlarm;
	}

	public TelegramGroupingConfiguration GetTelegramGrouping()
	{
		return telegramGrouping;
	}

	/// <summary>
	/// Copies every setting except the instance id and then writes all of them to this object's
	/// storage.
	/// </summary>
	public void CopyFrom(SerialSettings other)
	{
		enabled = other.GetEnabled();
		identifier = other.identifier;
		baudRate = other.GetBaudRate();
		label = other.GetLabel();
		reverseLogic = other.GetReverseLogic();
		parity = other.GetParity();
		stopBits = other.GetStopBits();
		signalingRate = other.GetSignalingRate();
		frequency = other.GetFrequency();
		autoStart = other.GetAutoStart();
		visible = other.GetVisible();
		// The nested settings are imported into the existing objects, not replaced by the other
		// object's instances.
		telegramGrouping.Import(other.GetTelegramGrouping());
		rangeAlarm.Import(other.GetRangeAlarm());
		WriteConfiguration();
	}

	public override void ReadConfiguration()
	{
		base.ReadConfiguration();
		enabled = Storage.ReadBoolean("AutoConnect");
		instanceId = Storage.ReadInteger("UID");
		identifier = Storage.ReadString("ConfigFileName");
		baudRate = Storage.ReadInteger("BaudRate");
		label = Storage.ReadString("PacketSeparatorHex");
		reverseLogic = Storage.ReadBoolean("ApplyRangeAlarms");
		autoStart = Storage.ReadBoolean("DisableDtrEnable");
		visible = Storage.ReadBoolean("DetectReadBlockSize");
		frequency = Storage.ReadInteger("ReadTimeout");
		signalingRate = Storage.ReadInteger("WriteTimeout");
		// A stored code outside 0 to 4, such as 7, gives Parity.None, and 0 is written back so the
		// next read succeeds.
		if (!TryParseParity(Storage.ReadInteger("Parity"), out Parity result))
		{
			parity = Parity.None;
			Storage.Write("Parity", ParityToInt(parity));
		}
		else
		{
			parity = result;
		}
		// The same repair for stop bits: an unknown code falls back to StopBits.One, written back
		// as 1.
		if (!TryParseStopBits(Storage.ReadInteger("StopBits"), out StopBits result2))
		{
			stopBits = StopBits.One;
			Storage.Write("StopBits", StopBitsToInt(stopBits));
		}
		else
		{
			stopBits = result2;
		}
		// Replaces the objects made by the parameterless constructor with ones bound to the nested
		// storage sections.
		rangeAlarm = new RangeAlarmConfiguration(Storage.GetSection("RangeAlarm"));
		telegramGrouping = new TelegramGroupingConfiguration(Storage.GetSection("TelegramGrouping"));
	}

	public override void WriteConfiguration()
	{
		base.WriteConfiguration();
		Storage.Write("ConfigFileName", identifier);
		Storage.Write("PacketSeparatorHex", label);
		Storage.Write("BaudRate", baudRate);
		Storage.Write("AutoConnect", enabled);
		Storage.Write("UID", instanceId);
		Storage.Write("Parity", ParityToInt(parity));
		Storage.Write("StopBits", StopBitsToInt(stopBits));
		Storage.Write("ApplyRangeAlarms", reverseLogic);
		Storage.Write("DisableDtrEnable", autoStart);
		Storage.Write("DetectReadBlockSize", visible);
		Storage.Write("ReadTimeout", frequency);
		Storage.Write("WriteTimeout", signalingRate);
		// A fixed stamp string is written on every save.
		Storage.Write("Compile time", "28.12.2019 21:32:46");
	}

	/// <summary>
	/// Returns the enum's integer value; StopBits.OnePointFive gives 3, which TryParseStopBits maps
	/// back.
	/// </summary>
	public int StopBitsToInt(StopBits value)
	{
		StopBits stopBitsValue = value;
		return (int)stopBitsValue;
	}

	public static bool TryParseStopBits(int value, out StopBits result)
	{
		switch (value)
		{
		case 0:
			result = StopBits.None;
			return true;
		case 1:
			result = StopBits.One;
			return true;
		case 2:
			result = StopBits.Two;
			return true;
		case 3:
			result = StopBits.OnePointFive;
			return true;
		}
		// Unknown codes still set result, so callers that ignore the return value get
		// StopBits.One.
		result = StopBits.One;
		return false;
	}

	public static int ParityToInt(Parity value)
	{
		Parity parityValue = value;
		// The codes 0 to 4 match the cases that TryParseParity accepts.
		return (int)parityValue;
	}

	public static bool TryParseParity(int value, out Parity result)
	{
		switch (value)
		{
		case 0:
			result = Parity.None;
			return true;
		case 1:
			result = Parity.Odd;
			return true;
		case 2:
			result = Parity.Even;
			return true;
		case 3:
			result = Parity.Mark;
			return true;
		case 4:
			result = Parity.Space;
			return true;
		}
		result = Parity.None;
		return false;
	}

	/// <summary>
	/// Declares the boolean keys with their defaults; Merge adds them to the list of the base
	/// class.
	/// </summary>
	public override TKeyVal<bool>[] BoolVariables
	{
		get
		{
			TKeyVal<bool>[] variables = new TKeyVal<bool>[]
			{
				new TKeyVal<bool>("AutoConnect", true),
				new TKeyVal<bool>("ApplyRangeAlarms", true),
				new TKeyVal<bool>("DisableDtrEnable", true),
				new TKeyVal<bool>("DetectReadBlockSize", true)
			};
			return Merge(base.BoolVariables, variables);
		}
	}

	public override TKeyVal<int>[] IntVariables
	{
		get
		{
			// The UID default calls CreateUID each time this property is read, so every read
			// yields a different default id.
			TKeyVal<int>[] variables = new TKeyVal<int>[]
			{
				new TKeyVal<int>("UID", Misc.CreateUID()),
				new TKeyVal<int>("Parity", ParityToInt(Parity.None)),
				new TKeyVal<int>("StopBits", StopBitsToInt(StopBits.One)),
				new TKeyVal<int>(StringTable.atm(-1339912513), 8),
				new TKeyVal<int>("BaudRate", 9600),
				new TKeyVal<int>("WriteTimeout", 1200),
				new TKeyVal<int>("ReadTimeout", 174000)
			};
			return Merge(base.IntVariables, variables);
		}
	}

	public override TKeyVal<long>[] LongVariables
	{
		get
		{
			return base.LongVariables;
		}
	}

	public override TKeyVal<string>[] StringVariables
	{
		get
		{
			TKeyVal<string>[] variables = new TKeyVal<string>[]
			{
				new TKeyVal<string>("ConfigFileName", string.Empty),
				new TKeyVal<string>("PacketSeparatorHex", string.Empty),
				new TKeyVal<string>("Compile time", "28.12.2019 21:32:46")
			};
			return Merge(base.StringVariables, variables);
		}
	}

	/// <summary>
	/// Declares the two nested sections that ReadConfiguration opens with GetSection.
	/// </summary>
	public override TKeyVal<bool>[] Sections
	{
		get
		{
			TKeyVal<bool>[] sections = new TKeyVal<bool>[]
			{
				new TKeyVal<bool>("TelegramGrouping", true),
				new TKeyVal<bool>("RangeAlarm", true)
			};
			return Merge(base.Sections, sections);
		}
	}
}
