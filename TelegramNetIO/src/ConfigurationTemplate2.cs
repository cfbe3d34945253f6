using BosMon.Prefs;
using BosMon.Utils;
using PelneNor.RangeAlarm;

/// <summary>
/// Settings of the HTTP streaming input (<see cref="HttpTelegramInput"/>, stored kinds 1 and 5):
/// server (<see cref="ConfigurationSettings.GetStoredText"/>) and port
/// (<see cref="ConfigurationSettings.GetTimeoutSeconds"/>), HTTPS (sound flag), the stream's name,
/// basic authentication (popup flag, user and password, the password kept encrypted), system proxy
/// (alarm flag), the history to load on connecting, the request timeouts and the range alarm.
/// </summary>
internal sealed class ConfigurationTemplate2 : ConfigurationSettings, IBosMonConfigurationTemplate
{
	public enum LOAD_MODES : int
	{
		ALL = 0,
		HOURS = 1,
		LINES = 2,
	}

	private RangeAlarmConfiguration rangeAlarmConfig;
	private bool soundEnabled;
	private bool popupEnabled;
	private bool alarmEnabled;
	private bool logEnabled;
	private string alarmLabel = string.Empty;
	private string serverAddress = string.Empty;
	private string password = string.Empty;
	private LOAD_MODES loadMode;
	private int lowThreshold = 24;
	private int highThreshold = 100;
	private int shortInterval = 30000;
	private int longInterval = 300000;

	public ConfigurationTemplate2() : base(ConfigItem.ItemKind.HTTP)
	{
		rangeAlarmConfig = new RangeAlarmConfiguration();
		SetTimeoutSeconds(80);
	}

	public ConfigurationTemplate2(IBosMonConfigurationStorage storage) : base(storage, ConfigItem.ItemKind.HTTP)
	{
		storage.ApplyTemplate(this);
		rangeAlarmConfig = new RangeAlarmConfiguration(storage.GetSection("HttpInputRangeAlarm"));
		LoadState();
	}

	public RangeAlarmConfiguration GetRangeAlarmConfiguration() => rangeAlarmConfig;

	public ConfigItem.ItemKind GetSourceKind() => GetKind();

	public void SetSourceKind(ConfigItem.ItemKind kind) => SetKind(kind);

	public bool GetSoundEnabled() => soundEnabled;
	public void SetSoundEnabled(bool value) { soundEnabled = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputSecure", value); }

	public bool GetPopupEnabled() => popupEnabled;
	public void SetPopupEnabled(bool value) { popupEnabled = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputAuth", value); }

	public bool GetAlarmEnabled() => alarmEnabled;
	public void SetAlarmEnabled(bool value) { alarmEnabled = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputProxy", value); }

	public bool GetLogEnabled() => logEnabled;
	public void SetLogEnabled(bool value) { logEnabled = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputLoadHistory", value); }

	public string GetAlarmLabel() => alarmLabel;
	public void SetAlarmLabel(string value) { alarmLabel = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputName", value); }

	public string GetServerAddress() => serverAddress;
	public void SetServerAddress(string value) { serverAddress = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputUser", value); }

	public string GetPassword() => password;
	public void SetPassword(string value) { password = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputPassword", TelegramCrypto.Encrypt(value)); }

	public LOAD_MODES GetLoadMode() => loadMode;
	public void SetLoadMode(LOAD_MODES value) { loadMode = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputLoadMode", (int)value); }

	/// <summary>Hours of history to load (<see cref="LOAD_MODES.HOURS"/>).</summary>
	public int GetLowThreshold() => lowThreshold;
	public void SetLowThreshold(int value) { lowThreshold = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputHours", value); }

	/// <summary>Lines of history to load (<see cref="LOAD_MODES.LINES"/>).</summary>
	public int GetHighThreshold() => highThreshold;
	public void SetHighThreshold(int value) { highThreshold = value; BosMonConfigurationTools.WriteIfNotNull(GetStorage(), "HttpInputLines", value); }

	/// <summary>Timeout of the request in ms.</summary>
	public int GetShortInterval() => shortInterval;

	/// <summary>Read timeout of the stream in ms.</summary>
	public int GetLongInterval() => longInterval;

	public void CopyFrom(ConfigurationTemplate2 other)
	{
		base.CopyFrom(other);
		soundEnabled = other.soundEnabled;
		popupEnabled = other.popupEnabled;
		alarmEnabled = other.alarmEnabled;
		logEnabled = other.logEnabled;
		alarmLabel = other.alarmLabel;
		serverAddress = other.serverAddress;
		password = other.password;
		loadMode = other.loadMode;
		lowThreshold = other.lowThreshold;
		highThreshold = other.highThreshold;
		rangeAlarmConfig.Import(other.rangeAlarmConfig);
		SaveState();
	}

	protected override void LoadState()
	{
		base.LoadState();
		IBosMonConfigurationStorage storage = GetStorage();
		if (storage == null || rangeAlarmConfig == null)
			return;
		soundEnabled = storage.ReadBoolean("HttpInputSecure");
		popupEnabled = storage.ReadBoolean("HttpInputAuth");
		alarmEnabled = storage.ReadBoolean("HttpInputProxy");
		logEnabled = storage.ReadBoolean("HttpInputLoadHistory");
		alarmLabel = storage.ReadString("HttpInputName");
		serverAddress = storage.ReadString("HttpInputUser");
		password = TelegramCrypto.Decrypt(storage.ReadString("HttpInputPassword"));
		loadMode = (LOAD_MODES)storage.ReadInteger("HttpInputLoadMode");
		lowThreshold = storage.ReadInteger("HttpInputHours");
		highThreshold = storage.ReadInteger("HttpInputLines");
		SetThreshold(storage.ReadLong("HttpInputLastTelegram"));
	}

	protected override void SaveState()
	{
		base.SaveState();
		IBosMonConfigurationStorage storage = GetStorage();
		if (storage == null)
			return;
		storage.Write("HttpInputSecure", soundEnabled);
		storage.Write("HttpInputAuth", popupEnabled);
		storage.Write("HttpInputProxy", alarmEnabled);
		storage.Write("HttpInputLoadHistory", logEnabled);
		storage.Write("HttpInputName", alarmLabel);
		storage.Write("HttpInputUser", serverAddress);
		storage.Write("HttpInputPassword", TelegramCrypto.Encrypt(password));
		storage.Write("HttpInputLoadMode", (int)loadMode);
		storage.Write("HttpInputHours", lowThreshold);
		storage.Write("HttpInputLines", highThreshold);
		storage.Write("HttpInputLastTelegram", GetThreshold());
	}

	public override TKeyVal<bool>[] BoolVariables => ArrayEx.Merge(new[] {
		new TKeyVal<bool>("HttpInputSecure", false), new TKeyVal<bool>("HttpInputAuth", false),
		new TKeyVal<bool>("HttpInputProxy", false), new TKeyVal<bool>("HttpInputLoadHistory", false) }, base.BoolVariables);

	public override TKeyVal<int>[] IntVariables => ArrayEx.Merge(new[] {
		new TKeyVal<int>("HttpInputLoadMode", 0), new TKeyVal<int>("HttpInputHours", 24), new TKeyVal<int>("HttpInputLines", 100) }, base.IntVariables);

	public override TKeyVal<long>[] LongVariables => new[] { new TKeyVal<long>("HttpInputLastTelegram", -1L) };

	public override TKeyVal<string>[] StringVariables => ArrayEx.Merge(new[] {
		new TKeyVal<string>("HttpInputName", string.Empty), new TKeyVal<string>("HttpInputUser", string.Empty),
		new TKeyVal<string>("HttpInputPassword", TelegramCrypto.Encrypt(string.Empty)) }, base.StringVariables);

	public override TKeyVal<bool>[] Sections => new[] { new TKeyVal<bool>("HttpInputRangeAlarm", true) };
}
