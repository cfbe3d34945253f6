/*
 * Holds one alarm template's settings as fields backed by a configuration storage. Each setter
 * updates its field and writes the value under its storage key at once, while SaveState writes
 * every field together. LoadState reads all keys back, clamping negative limits to 0, falling back
 * to a default when the load mode is bad and restoring the default timeout. The secret stays plain
 * in memory and passes through TelegramCrypto on every write and read. The Variables and Sections
 * properties declare this template's keys with defaults and merge them with the base class's
 * lists, and a nested RangeAlarmConfiguration is built from one storage section.
 */
using System;
using BosMon.Exceptions;
using BosMon.Gui;
using BosMon.Prefs;
using BosMon.Utils;
using BosMon.Log;
using PelneNor.RangeAlarm;

/// <summary>
/// Шаблон настроек оповещения
/// </summary>
internal sealed class RangeAlarmSettingsTemplate : ConfigurationSettings, IBosMonConfigurationTemplate {

	/// <summary>
	/// SetLoadMode and SaveState store this as its integer value, so renumbering the members
	/// changes how saved settings are read.
	/// </summary>
	public enum LOAD_MODES : int {
		ALL = 0,
		HOURS = 1,
		LINES = 2,
	}

	private RangeAlarmConfiguration rangeAlarmConfig;
	private bool alertsEnabled;
	private bool soundEnabled;
	private bool popupEnabled;
	private bool loadEnabled;
	private LOAD_MODES loadMode;
	private int lowerLimit;
	private int upperLimit;
	private bool logChanges;
	private string alarmLabel = string.Empty;
	private string secretValue = string.Empty;
	private string hostName = string.Empty;
	private bool verifyOnLoad = true;
	private int timeoutMs = 60000;

	#region Конструктор
	/// <summary>
	/// Конструктор
	/// </summary>
	public RangeAlarmSettingsTemplate() : base(ConfigItem.ItemKind.RangeAlarm) {
		// Built without storage and with kind RangeAlarm, whereas the storage constructor uses
		// RangeAlarmTemplate.
		rangeAlarmConfig = new RangeAlarmConfiguration();
	}

	/// <summary>
	/// Конструктор с хранилищем настроек
	/// </summary>
	/// <param name="storage"></param>
	public RangeAlarmSettingsTemplate(IBosMonConfigurationStorage storage) : base(storage, ConfigItem.ItemKind.RangeAlarmTemplate) {
		// When the alerts key, read as a string with a fallback, comes back equal to that
		// fallback, any non-empty secret string in storage is encrypted and written back under its
		// key. This happens before any values are loaded.
		if (storage.ReadString(StringTable.wa(757338865), StringTable.wa(757338848)) == StringTable.wa(757338848)) {
			string secret;
			if ((secret = storage.ReadString(StringTable.wa(757338858), string.Empty)) != string.Empty) {
				storage.Write(StringTable.wa(757338858), TelegramCrypto.Encrypt(secret));
			}
		}
		// The template is applied to the storage before the nested section is opened and before
		// LoadState reads the values.
		GetStorage().ApplyTemplate(this);
		rangeAlarmConfig = new RangeAlarmConfiguration(GetStorage().GetSection(StringTable.wa(757338841)));
		LoadState();
	}
	#endregion

	public RangeAlarmConfiguration GetRangeAlarmConfig() {
		return rangeAlarmConfig;
	}

	public string GetHostName() {
		return hostName;
	}

	public void SetHostName(string value) {
		hostName = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338826), value);
	}

	public bool GetAlertsEnabled() {
		return alertsEnabled;
	}

	public void SetAlertsEnabled(bool value) {
		alertsEnabled = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338865), value);
	}

	public bool GetSoundEnabled() {
		return soundEnabled;
	}

	public void SetSoundEnabled(bool value) {
		soundEnabled = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338814), value);
	}

	public bool GetPopupEnabled() {
		return popupEnabled;
	}

	public void SetPopupEnabled(bool value) {
		popupEnabled = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338796), value);
	}

	public string GetAlarmLabel() {
		return alarmLabel;
	}

	public void SetAlarmLabel(string value) {
		alarmLabel = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338756), value);
	}

	public string GetSecretValue() {
		return secretValue;
	}

	public void SetSecretValue(string value) {
		secretValue = value;
		// Only the encrypted form goes to storage; the field keeps the plain value that
		// GetSecretValue returns.
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338858), TelegramCrypto.Encrypt(value));
	}

	public bool GetLoadEnabled() {
		return loadEnabled;
	}

	public void SetLoadEnabled(bool value) {
		loadEnabled = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338995), value);
	}

	public LOAD_MODES GetLoadMode() {
		return loadMode;
	}

	public void SetLoadMode(LOAD_MODES value) {
		loadMode = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338981), (int)value);
	}

	public int GetUpperLimit() {
		return upperLimit;
	}

	public void SetUpperLimit(int value) {
		// Each limit is checked only for being non-negative, independently of the other limit.
		if (value < 0) {
			throw new BosMonArgumentException();
		}
		upperLimit = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338964), value);
	}

	public int GetLowerLimit() {
		return lowerLimit;
	}

	public void SetLowerLimit(int value) {
		if (value < 0) {
			throw new BosMonArgumentException();
		}
		lowerLimit = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338948), value);
	}

	public bool GetVerifyOnLoad() {
		return verifyOnLoad;
	}

	public void SetVerifyOnLoad(bool value) {
		verifyOnLoad = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338930), value);
	}

	public int GetTimeoutMs() {
		return timeoutMs;
	}

	public void SetTimeoutMs(int value) {
		// Zero and negative timeouts are rejected. LoadState relies on this setter to restore
		// 60000 when storage holds such a value.
		if (value <= 0) {
			throw new BosMonArgumentException(StringTable.wa(757338594));
		}
		timeoutMs = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757343231), value);
	}

	public ConfigItem.ItemKind GetTemplateKind() {
		return GetKind();
	}

	public void SetTemplateKind(ConfigItem.ItemKind kind) {
		// Only the two range-alarm kinds are accepted. Any other kind throws and leaves the
		// current kind unchanged.
		if (kind == ConfigItem.ItemKind.RangeAlarm || kind == ConfigItem.ItemKind.RangeAlarmTemplate) {
			SetKind(kind);
			return;
		}
		throw new BosMonArgumentException();
	}

	public override IBosMonConfigurationStorage GetStorage() {
		return base.GetStorage();
	}

	public override void SetStorage(IBosMonConfigurationStorage storage) {
		// A new storage gets this template applied before the base class takes it over; a null
		// storage is passed on without this step.
		if (storage != null) {
			storage.ApplyTemplate(this);
		}
		base.SetStorage(storage);
	}

	public bool GetLogChanges() {
		return logChanges;
	}

	public void SetLogChanges(bool value) {
		logChanges = value;
		BosMonConfigurationTools.WriteIfNotNull(GetStorage(), StringTable.wa(757338581), value);
	}

	/// <summary>
	/// Копирует настройки из другого шаблона
	/// </summary>
	public void CopyFrom(RangeAlarmSettingsTemplate other) {
		// Fields are assigned directly, not through the setters, so nothing is written per value.
		// The single SaveState call at the end writes them all and re-encrypts the copied secret.
		base.CopyFrom(other);
		loadEnabled = other.GetLoadEnabled();
		upperLimit = other.GetUpperLimit();
		loadMode = other.GetLoadMode();
		lowerLimit = other.GetLowerLimit();
		secretValue = other.GetSecretValue();
		hostName = other.GetHostName();
		soundEnabled = other.GetSoundEnabled();
		popupEnabled = other.GetPopupEnabled();
		alertsEnabled = other.GetAlertsEnabled();
		alarmLabel = other.GetAlarmLabel();
		logChanges = other.GetLogChanges();
		verifyOnLoad = other.GetVerifyOnLoad();
		timeoutMs = other.GetTimeoutMs();
		SetKind(other.GetKind());
		// The nested configuration is imported into the existing object rather than replaced.
		rangeAlarmConfig.Import(other.rangeAlarmConfig);
		SaveState();
	}

	/// <summary>
	/// Загрузка настроек из хранилища
	/// </summary>
	protected override void LoadState() {
		base.LoadState();
		IBosMonConfigurationStorage storage = GetStorage();
		if (storage != null) {
			soundEnabled = storage.ReadBoolean(StringTable.wa(757338814));
			alertsEnabled = storage.ReadBoolean(StringTable.wa(757338865));
			popupEnabled = storage.ReadBoolean(StringTable.wa(757338796));
			verifyOnLoad = storage.ReadBoolean(StringTable.wa(757338930));
			alarmLabel = storage.ReadString(StringTable.wa(757338756));
			logChanges = storage.ReadBoolean(StringTable.wa(757338581));
			// If decryption fails, an error box is shown and secretValue keeps whatever it held
			// before, which is the empty string on a new object.
			try {
				secretValue = TelegramCrypto.Decrypt(storage.ReadString(StringTable.wa(757338858)));
			} catch (Exception) {
				BosMonErrorBox.Show(StringTable.wa(757339101));
			}
			hostName = storage.ReadString(StringTable.wa(757338826));
			loadEnabled = storage.ReadBoolean(StringTable.wa(757338995));
			upperLimit = storage.ReadInteger(StringTable.wa(757338964));
			lowerLimit = storage.ReadInteger(StringTable.wa(757338948));
			// Negative stored limits are clamped to 0 in memory only. Unlike the setters nothing
			// throws here, and storage keeps the old value.
			if (upperLimit < 0) {
				upperLimit = 0;
			}
			if (lowerLimit < 0) {
				lowerLimit = 0;
			}
			// An unparsable load mode is logged, loading is turned off and the mode falls back to
			// ALL.
			if (!EnumEx.TryParse<LOAD_MODES>(storage.ReadString(StringTable.wa(757338981)), out loadMode)) {
				BosMonLog.WriteLine((LogSeverity)6, StringTable.wa(757350392), StringTable.wa(757339024), StringTable.wa(757339016));
				loadEnabled = false;
				loadMode = LOAD_MODES.ALL;
			}
			timeoutMs = storage.ReadInteger(StringTable.wa(757343231));
			// Example: a stored timeout of 0 or -5 becomes 60000 through SetTimeoutMs, which also
			// writes 60000 back to storage.
			if (timeoutMs <= 0) {
				SetTimeoutMs(60000);
			}
		}
	}

	/// <summary>
	/// Сохранение настроек в хранилище
	/// </summary>
	protected override void SaveState() {
		base.SaveState();
		IBosMonConfigurationStorage storage = GetStorage();
		if (storage != null) {
			storage.Write(StringTable.wa(757338865), alertsEnabled);
			storage.Write(StringTable.wa(757338814), soundEnabled);
			storage.Write(StringTable.wa(757338796), popupEnabled);
			storage.Write(StringTable.wa(757338756), alarmLabel);
			// The secret is written encrypted and the load mode as an integer, the same forms the
			// setters store.
			storage.Write(StringTable.wa(757338858), TelegramCrypto.Encrypt(secretValue));
			storage.Write(StringTable.wa(757338826), hostName);
			storage.Write(StringTable.wa(757338995), loadEnabled);
			storage.Write(StringTable.wa(757338964), upperLimit);
			storage.Write(StringTable.wa(757338948), lowerLimit);
			storage.Write(StringTable.wa(757338981), (int)loadMode);
			storage.Write(StringTable.wa(757338930), verifyOnLoad);
			storage.Write(StringTable.wa(757343231), timeoutMs);
			storage.Write(StringTable.wa(757338581), logChanges);
		}
	}

	public override TKeyVal<bool>[] BoolVariables {
		get {
			// Boolean defaults are all false except the verify-on-load key, which defaults to true
			// like its field initializer.
			TKeyVal<bool>[] vars = new TKeyVal<bool>[] {
				new TKeyVal<bool>(StringTable.wa(757338796), false),
				new TKeyVal<bool>(StringTable.wa(757338814), false),
				new TKeyVal<bool>(StringTable.wa(757338865), false),
				new TKeyVal<bool>(StringTable.wa(757338995), false),
				new TKeyVal<bool>(StringTable.wa(757338930), true),
				new TKeyVal<bool>(StringTable.wa(757338581), false)
			};
			return ArrayEx.Merge<TKeyVal<bool>>(vars, base.BoolVariables);
		}
	}

	public override TKeyVal<int>[] IntVariables {
		get {
			// Integer defaults are 0 for both limits and for the load mode (ALL), and 60000 for
			// the timeout, like its field initializer.
			TKeyVal<int>[] vars = new TKeyVal<int>[] {
				new TKeyVal<int>(StringTable.wa(757338948), 0),
				new TKeyVal<int>(StringTable.wa(757338964), 0),
				new TKeyVal<int>(StringTable.wa(757338981), 0),
				new TKeyVal<int>(StringTable.wa(757343231), 60000)
			};
			return ArrayEx.Merge<TKeyVal<int>>(vars, base.IntVariables);
		}
	}

	public override TKeyVal<long>[] LongVariables {
		get {
			// Adds no long keys of its own and only passes on the base class's list.
			return base.LongVariables;
		}
	}

	public override TKeyVal<string>[] StringVariables {
		get {
			TKeyVal<string>[] vars = new TKeyVal<string>[] {
				new TKeyVal<string>(StringTable.wa(757338858), string.Empty),
				new TKeyVal<string>(StringTable.wa(757338756), string.Empty),
				new TKeyVal<string>(StringTable.wa(757338826), string.Empty)
			};
			return ArrayEx.Merge<TKeyVal<string>>(vars, base.StringVariables);
		}
	}

	public override TKeyVal<bool>[] Sections {
		get {
			// Declares the one section, flagged true, that the storage constructor opens for the
			// RangeAlarmConfiguration.
			TKeyVal<bool>[] vars = new TKeyVal<bool>[] {
				new TKeyVal<bool>(StringTable.wa(757338841), true)
			};
			return ArrayEx.Merge<TKeyVal<bool>>(vars, base.Sections);
		}
	}
}
