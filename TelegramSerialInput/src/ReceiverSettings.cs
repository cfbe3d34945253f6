/*
 * Keeps one serial telegram receiver's settings. Each value lives in a private field, and each
 * setter also writes it under its own key through the BosMonConfiguration base. ReadConfiguration
 * and WriteConfiguration move the whole set between the fields and storage. A general-section
 * dictionary, a range-alarm configuration and a telegram-grouping configuration each sit on their
 * own storage section. With the storage constructor, ReadConfiguration has to run before the two
 * sub-configurations are used, since on that path only ReadConfiguration creates them. The
 * Variables and Sections overrides add this class's keys and defaults to those of the base class.
 */
using System.IO.Ports;
using BosMon.Prefs;
using BosMon.Utils;
using PelneNor.RangeAlarm;
using PelneNor.TelegramGrouping;

internal class ReceiverSettings : BosMonConfiguration
{
    /// <summary>
    /// Section and key names come from the shared string table. The setters, ReadConfiguration,
    /// WriteConfiguration and the default lists all refer to these same fields, so each name is
    /// defined once here.
    /// </summary>
    private static readonly string GENERAL_SECTION = StringTable.atm(-1339912660);
    private static readonly string RANGE_ALARM_SECTION = StringTable.atm(-1339912502);
    private static readonly string TELEGRAM_GROUPING_SECTION = StringTable.atm(-1339912487);
    private static readonly string ENABLED_KEY = StringTable.atm(-1339912334);
    private static readonly string INSTANCE_ID_KEY = StringTable.atm(-1339912345);
    private static readonly string HOST_ADDRESS_KEY = StringTable.atm(-1339912355);
    private static readonly string BAUD_RATE_KEY = StringTable.atm(-1339912372);
    private static readonly string DEVICE_NAME_KEY = StringTable.atm(-1339912319);
    private static readonly string AUTO_START_KEY = StringTable.atm(-1339912297);
    private static readonly string SHOW_TIMESTAMPS_KEY = StringTable.atm(-1339912647);
    private static readonly string LABEL_KEY = StringTable.atm(-1339912697);
    private static readonly string COMMENT_KEY = StringTable.atm(-1339912683);
    private static readonly string MUTED_KEY = StringTable.atm(-1339912710);
    private static readonly string COMPACT_KEY = StringTable.atm(-1339912741);
    private static readonly string PARITY_KEY = StringTable.atm(-1339912283);
    private static readonly string STOP_BITS_KEY = StringTable.atm(-1339912272);
    private static readonly string DATA_BITS_KEY = StringTable.atm(-1339912513);
    private static readonly string DATA_FILE_PREFIX = StringTable.atm(-1339912252);
    private static readonly string DATA_FILE_EXTENSION = StringTable.atm(-1339912280);

    /// <summary>
    /// This dictionary is bound to the general section of the current storage, and it is rebound
    /// whenever Storage is assigned.
    /// </summary>
    private ConfigurationDictionary _GeneralSection;

    private int _InstanceId;
    /// <summary>
    /// These initial values hold only until ReadConfiguration overwrites them from storage.
    /// </summary>
    private bool _IsEnabled = true;
    private bool _ShowTimestamps;
    private string _HostAddress = string.Empty;
    private Parity _Parity;
    private StopBits _StopBits = StopBits.One;
    private int _BaudRate = 9600;
    private string _DeviceName = StringTable.atm(-1339912204);
    private bool _AutoStart;
    private bool _IsCompact = true;
    private bool _IsMuted = true;
    private string _Label = string.Empty;
    private string _Comment = string.Empty;
    private TelegramGroupingConfiguration _TelegramGroupingCfg;
    private RangeAlarmConfiguration _RangeAlarmCfg;

    /// <summary>
    /// Creates settings without storage, with an instance id from Misc.CreateUID and fresh
    /// sub-configurations, so the getters return objects before any storage exists.
    /// </summary>
    public ReceiverSettings()
    {
        _GeneralSection = new ConfigurationDictionary();
        _InstanceId = Misc.CreateUID();
        this._TelegramGroupingCfg = new TelegramGroupingConfiguration();
        this._RangeAlarmCfg = new RangeAlarmConfiguration();
    }

    /// <summary>
    /// Binds only the storage and its general section. The instance id stays 0 and both
    /// sub-configurations stay null until ReadConfiguration runs.
    /// </summary>
    public ReceiverSettings(IBosMonConfigurationStorage storage)
        : base(storage)
    {
        _GeneralSection = new ConfigurationDictionary(Storage.GetSection(GENERAL_SECTION));
    }

    /// <summary>
    /// Builds the per-receiver data file name from the host address. ParsePortType yields a header
    /// for recognised port types, and for PORT_TYPE.None the raw host address is used instead.
    /// </summary>
    public string GetDataFilePath()
    {
        string header;
        if (PortConnectionBase.ParsePortType(this._HostAddress, out header) == TelegramSerialInput.PORT_TYPE.None)
        {
            header = this._HostAddress;
        }

        // Dots and colons become underscores, so a.b:c gives a_b_c. The result sits between the
        // prefix and the extension, directly after AppDataPath, with no separator added.
        header = header.Replace('.', '_').Replace(':', '_');
        return BosMon.BosMonEnvironment.AppDataPath + DATA_FILE_PREFIX + header + DATA_FILE_EXTENSION;
    }

    public override IBosMonConfigurationStorage Storage
    {
        get
        {
            return base.Storage;
        }
        set
        {
            // The base storage is set first so that the Storage getter on the next line already
            // returns the new value.
            base.Storage = value;
            // A null storage unbinds the general section instead of calling GetSection on null.
            _GeneralSection.SetStorage(value != null ? Storage.GetSection(GENERAL_SECTION) : null);
        }
    }

    public ConfigurationDictionary GetGeneralSection()
    {
        return _GeneralSection;
    }

    #region Serial Port
    public Parity GetParity()
    {
        return this._Parity;
    }

    /// <summary>
    /// Like every setter here, this updates the field first and then passes the value to base
    /// WriteIfNotNull under its key, keeping the cached value and the stored key in step. Parity is
    /// stored as its integer enum value.
    /// </summary>
    public void SetParity(Parity value)
    {
        this._Parity = value;
        base.WriteIfNotNull(PARITY_KEY, ParityToInt(value));
    }

    public StopBits GetStopBits()
    {
        return this._StopBits;
    }

    public void SetStopBits(StopBits value)
    {
        this._StopBits = value;
        base.WriteIfNotNull(STOP_BITS_KEY, StopBitsToInt(value));
    }

    public string DeviceName
    {
        get
        {
            return this._DeviceName;
        }
        set
        {
            this._DeviceName = value;
            base.WriteIfNotNull(DEVICE_NAME_KEY, value);
        }
    }

    /// <summary>
    /// The overloads share one name: without an argument they read the flag, and with a bool they
    /// set and store it. IsMuted, AutoStart and IsCompact follow the same pattern.
    /// </summary>
    public bool ShowTimestamps()
    {
        return this._ShowTimestamps;
    }

    public void ShowTimestamps(bool value)
    {
        this._ShowTimestamps = value;
        base.WriteIfNotNull(SHOW_TIMESTAMPS_KEY, value);
    }

    public string GetLabel()
    {
        return this._Label;
    }

    public void SetLabel(string value)
    {
        // Null becomes an empty string, so the label field is never null after this call and
        // storage receives an empty string.
        if (value == null)
        {
            value = string.Empty;
        }
        this._Label = value;
        base.WriteIfNotNull(LABEL_KEY, value);
    }

    public string GetComment()
    {
        return this._Comment;
    }

    public void SetComment(string value)
    {
        // Null is mapped to an empty string here too, just as for the label.
        if (value == null)
        {
            value = string.Empty;
        }
        this._Comment = value;
        base.WriteIfNotNull(COMMENT_KEY, value);
    }

    public bool IsMuted()
    {
        return this._IsMuted;
    }

    public void IsMuted(bool value)
    {
        this._IsMuted = value;
        base.WriteIfNotNull(MUTED_KEY, value);
    }

    public bool AutoStart()
    {
        return this._AutoStart;
    }

    public void AutoStart(bool value)
    {
        this._AutoStart = value;
        base.WriteIfNotNull(AUTO_START_KEY, value);
    }

    public int InstanceId
    {
        get
        {
            return this._InstanceId;
        }
        set
        {
            this._InstanceId = value;
            base.WriteIfNotNull(INSTANCE_ID_KEY, value);
        }
    }

    public bool IsEnabled
    {
        get
        {
            return this._IsEnabled;
        }
        set
        {
            this._IsEnabled = value;
            base.WriteIfNotNull(ENABLED_KEY, value);
        }
    }

    public int GetBaudRate()
    {
        return this._BaudRate;
    }

    public void SetBaudRate(int value)
    {
        this._BaudRate = value;
        base.WriteIfNotNull(BAUD_RATE_KEY, value);
    }

    /// <summary>
    /// GetDataFilePath derives the data file name from this value, so changing it changes the file
    /// path.
    /// </summary>
    public string HostAddress
    {
        get
        {
            return this._HostAddress;
        }
        set
        {
            this._HostAddress = value;
            base.WriteIfNotNull(HOST_ADDRESS_KEY, value);
        }
    }

    public bool IsCompact()
    {
        return this._IsCompact;
    }

    public void IsCompact(bool value)
    {
        this._IsCompact = value;
        base.WriteIfNotNull(COMPACT_KEY, value);
    }

    /// <summary>
    /// Returns the live object, not a copy. ReadConfiguration replaces it with a new instance, so a
    /// reference taken earlier no longer reflects storage after a reread.
    /// </summary>
    public RangeAlarmConfiguration GetRangeAlarmConfig()
    {
        return this._RangeAlarmCfg;
    }

    public TelegramGroupingConfiguration GetTelegramGroupingConfig()
    {
        return this._TelegramGroupingCfg;
    }
    #endregion

    #region Config IO

    /// <summary>
    /// Takes over another settings object's values, then writes all of them to this object's
    /// storage. InstanceId is not copied, so this object keeps its own id. The sub-configurations
    /// are imported into the existing objects rather than shared, which needs both to be non-null.
    /// </summary>
    protected virtual void CopyFrom(ReceiverSettings cfg)
    {
        this._IsEnabled = cfg.IsEnabled;
        this._HostAddress = cfg._HostAddress;
        this._BaudRate = cfg.GetBaudRate();
        this._DeviceName = cfg.DeviceName;
        this._AutoStart = cfg.AutoStart();
        this._Parity = cfg.GetParity();
        this._StopBits = cfg.GetStopBits();
        this._ShowTimestamps = cfg.ShowTimestamps();
        this._Label = cfg.GetLabel();
        this._Comment = cfg.GetComment();
        this._IsMuted = cfg.IsMuted();
        this._TelegramGroupingCfg.Import(cfg._TelegramGroupingCfg);
        this._RangeAlarmCfg.Import(cfg._RangeAlarmCfg);
        WriteConfiguration();
    }

    public override void ReadConfiguration()
    {
        // The base read runs first, then each key is loaded into its field.
        base.ReadConfiguration();
        this._IsEnabled = base.ReadBoolean(ENABLED_KEY);
        this._InstanceId = base.ReadInteger(INSTANCE_ID_KEY);
        this._HostAddress = base.ReadString(HOST_ADDRESS_KEY);
        this._BaudRate = base.ReadInteger(BAUD_RATE_KEY);
        this._DeviceName = base.ReadString(DEVICE_NAME_KEY);
        this._AutoStart = base.ReadBoolean(AUTO_START_KEY);
        this._ShowTimestamps = base.ReadBoolean(SHOW_TIMESTAMPS_KEY);
        this._Label = base.ReadString(LABEL_KEY);
        this._Comment = base.ReadString(COMMENT_KEY);
        this._IsMuted = base.ReadBoolean(MUTED_KEY);
        this._IsCompact = base.ReadBoolean(COMPACT_KEY);
        Parity newParity;
        // A stored integer outside 0..4 is rejected. For example, a stored 7 makes TryParseParity
        // return false, so the field becomes Parity.None and 0 is written back, repairing the
        // stored key.
        if (!TryParseParity(base.ReadInteger(PARITY_KEY), out newParity))
        {
            this._Parity = Parity.None;
            base.Write(PARITY_KEY, ParityToInt(this._Parity));
        }
        else
        {
            this._Parity = newParity;
        }

        StopBits newStopBits;
        // Stop bits are repaired the same way: any value outside 0..3 falls back to StopBits.One,
        // and 1 is written back.
        if (!TryParseStopBits(base.ReadInteger(STOP_BITS_KEY), out newStopBits))
        {
            this._StopBits = StopBits.One;
            base.Write(STOP_BITS_KEY, StopBitsToInt(this._StopBits));
        }
        else
        {
            this._StopBits = newStopBits;
        }

        // Both sub-configurations are rebuilt on their own storage sections on every read,
        // replacing any earlier instances, including those from the parameterless constructor.
        this._RangeAlarmCfg = new RangeAlarmConfiguration(this.Storage.GetSection(RANGE_ALARM_SECTION));
        this._TelegramGroupingCfg = new TelegramGroupingConfiguration(this.Storage.GetSection(TELEGRAM_GROUPING_SECTION));
    }

    public override void WriteConfiguration()
    {
        // Writes every cached field with Write rather than the setters' WriteIfNotNull. The
        // sub-configurations and the data-bits key are not written here.
        base.WriteConfiguration();
        base.Write(HOST_ADDRESS_KEY, this._HostAddress);
        base.Write(DEVICE_NAME_KEY, this._DeviceName);
        base.Write(BAUD_RATE_KEY, this._BaudRate);
        base.Write(ENABLED_KEY, this._IsEnabled);
        base.Write(INSTANCE_ID_KEY, this._InstanceId);
        base.Write(PARITY_KEY, ParityToInt(this._Parity));
        base.Write(STOP_BITS_KEY, StopBitsToInt(this._StopBits));
        base.Write(AUTO_START_KEY, this._AutoStart);
        base.Write(COMPACT_KEY, this._IsCompact);
        base.Write(SHOW_TIMESTAMPS_KEY, this._ShowTimestamps);
        base.Write(LABEL_KEY, this._Label);
        base.Write(COMMENT_KEY, this._Comment);
        base.Write(MUTED_KEY, this._IsMuted);
    }
    #endregion

    /// <summary>
    /// System.IO.Ports numbers StopBits as None 0, One 1, Two 2 and OnePointFive 3, so this cast
    /// and TryParseStopBits are exact inverses.
    /// </summary>
    public int StopBitsToInt(StopBits value)
    {
        return (int)value;
    }

    /// <summary>
    /// Unknown numbers return false with StopBits.One as the out value, which ReadConfiguration
    /// then stores.
    /// </summary>
    public static bool TryParseStopBits(int value, out StopBits stopBits)
    {
        switch (value)
        {
            case 0:
                stopBits = StopBits.None;
                return true;
            case 1:
                stopBits = StopBits.One;
                return true;
            case 2:
                stopBits = StopBits.Two;
                return true;
            case 3:
                stopBits = StopBits.OnePointFive;
                return true;
            default:
                stopBits = StopBits.One;
                return false;
        }
    }

    /// <summary>
    /// The Parity values None 0, Odd 1, Even 2, Mark 3 and Space 4 match the cases of
    /// TryParseParity, so a value survives the write and read round trip.
    /// </summary>
    public static int ParityToInt(Parity value)
    {
        return (int)value;
    }

    /// <summary>
    /// Unknown numbers return false with Parity.None as the out value.
    /// </summary>
    public static bool TryParseParity(int value, out Parity parity)
    {
        switch (value)
        {
            case 0:
                parity = Parity.None;
                return true;
            case 1:
                parity = Parity.Odd;
                return true;
            case 2:
                parity = Parity.Even;
                return true;
            case 3:
                parity = Parity.Mark;
                return true;
            case 4:
                parity = Parity.Space;
                return true;
            default:
                parity = Parity.None;
                return false;
        }
    }

    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            // Lists this class's bool keys with their default values and passes them to Merge
            // together with the base list.
            TKeyVal<bool>[] extended = new[]
                {
                    new TKeyVal<bool>(ENABLED_KEY, true),
                    new TKeyVal<bool>(AUTO_START_KEY, true),
                    new TKeyVal<bool>(COMPACT_KEY, true),
                    new TKeyVal<bool>(SHOW_TIMESTAMPS_KEY, false),
                    new TKeyVal<bool>(MUTED_KEY, true),
                };
            return this.Merge(extended, base.BoolVariables);
        }
    }

    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            // The instance-id default comes from a new Misc.CreateUID call each time this property
            // is read.
            TKeyVal<int>[] extended = new[]
                {
                    new TKeyVal<int>(INSTANCE_ID_KEY, Misc.CreateUID()),
                    new TKeyVal<int>(PARITY_KEY, ParityToInt(Parity.None)),
                    new TKeyVal<int>(STOP_BITS_KEY, StopBitsToInt(StopBits.One)),
                    new TKeyVal<int>(DATA_BITS_KEY, 8),
                    new TKeyVal<int>(BAUD_RATE_KEY, 9600),
                };
            return this.Merge(extended, base.IntVariables);
        }
    }

    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            // All string keys default to an empty string.
            TKeyVal<string>[] extended = new[]
                {
                    new TKeyVal<string>(HOST_ADDRESS_KEY, string.Empty),
                    new TKeyVal<string>(DEVICE_NAME_KEY, string.Empty),
                    new TKeyVal<string>(LABEL_KEY, string.Empty),
                    new TKeyVal<string>(COMMENT_KEY, string.Empty),
                };
            return this.Merge(extended, base.StringVariables);
        }
    }

    public override TKeyVal<bool>[] Sections
    {
        get
        {
            // Declares the general, telegram-grouping and range-alarm sections, each flagged true,
            // and merges them with the base sections.
            TKeyVal<bool>[] extended = new[]
                {
                    new TKeyVal<bool>(GENERAL_SECTION, true),
                    new TKeyVal<bool>(TELEGRAM_GROUPING_SECTION, true),
                    new TKeyVal<bool>(RANGE_ALARM_SECTION, true),
                };
            return this.Merge(extended, base.Sections);
        }
    }
}
