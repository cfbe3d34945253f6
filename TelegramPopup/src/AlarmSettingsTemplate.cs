using System;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Telegram popup action config
/// </summary>
sealed class AlarmSettingsTemplate : TelegramsEvents.Prefs.IActionSettings, ICloneable, BosMon.Prefs.IBosMonConfigurationTemplate
{
	private BosMon.Prefs.IBosMonConfigurationStorage _configurationStorage;
	private readonly TelegramPopupActionProvider _actionProvider;
	/// <summary>
	/// These defaults stay in place only when no storage is given; the storage constructor reads
	/// both values from storage.
	/// </summary>
	private bool _enabled = true;
	private int _uidValue;
	private readonly string _name = StringTable.GetString(-275997259);
	private string _customText = StringTable.GetString(-275997971);
	private readonly string _description;
	private readonly IAlarmSettings _alarmSettings;

	/// <summary>
	/// Telegram popup config 
	/// </summary>
	/// <param name="telegramPopup">Telegram popup</param>
	/// <exception cref="ArgumentNullException">Parameter is null</exception>
	public AlarmSettingsTemplate(TelegramPopupActionProvider telegramPopup)
	{
		// Check params
		if (telegramPopup == null)
		{
			// This constructor creates a new random id and leaves storage empty, so changes are
			// not saved until Storage is set.
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		}

		// Create new UID
		_uidValue = BosMon.Utils.Misc.CreateUID();
		_actionProvider = telegramPopup;
		// Without storage, Enabled and SetCustomText change only the fields in memory.
		_configurationStorage = null;
	}

	/// <summary>
	/// Telegram popup config 
	/// </summary>
	/// <param name="telegramPopup">Telegram popup</param>
	/// <param name="configStorage">Config storage</param>
	/// <exception cref="ArgumentNullException">One of params is null</exception>
	public AlarmSettingsTemplate(TelegramPopupActionProvider telegramPopup, BosMon.Prefs.IBosMonConfigurationStorage configStorage)
	{
		// Check params
		if (configStorage == null || telegramPopup == null)
		{
			throw new BosMon.Exceptions.BosMonArgumentNullException();
		}

		// Create new UID
		_uidValue = BosMon.Utils.Misc.CreateUID();

		// Set providers
		// Action provider
		_actionProvider = telegramPopup;

		// Read config from storage
		_configurationStorage = configStorage;
		// The template has to be applied before ReadConfig so that keys missing in storage return
		// the defaults listed below.
		_configurationStorage.ApplyTemplate(this);

		// Read dynamic config from storage
		ReadConfig();
	}

	/// <summary>
	/// Telegram popup name.
	/// </summary>
	public string Name => _name;

	/// <summary>
	/// Telegram popup description.
	/// </summary>
	public string Description => _description;

	/// <summary>
	/// Telegram popup UID.
	/// </summary>
	public int Id => _uidValue;

	/// <summary>
	/// Get alarm settings
	/// </summary>
	public IAlarmSettings GetAlarmSettings()
	{
		return _alarmSettings;
	}

	/// <summary>
	/// Telegram popup action provider
	/// </summary>
	public TelegramsEvents.Actions.IActionProvider ActionProvider => _actionProvider;

	/// <summary>
	/// Get type id of the action
	/// </summary>
	/// <returns>Type id</returns>
	public int GetTypeId()
	{
		return TelegramPopupActionProvider.DefaultActionId;
	}

	/// <summary>
	/// Configuration storage.
	/// </summary>
	public BosMon.Prefs.IBosMonConfigurationStorage Storage
	{
		get => _configurationStorage;
		set
		{
			// Setting a storage writes the current values into it at once; setting null only
			// detaches, and later changes are not saved.
			_configurationStorage = value;

			if (value != null)
			{
				StoreConfig();
			}
		}
	}


	/// <summary>
	/// Telegram popup enabled/disabled.
	/// </summary>
	public bool Enabled
	{
		get => _enabled;
		set
		{
			// Set
			_enabled = value;

			// Write in config
			BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_configurationStorage, StringTable.GetString(-275997218), value);
		}
	}

	/// <summary>
	/// Get custom text
	/// </summary>
	/// <returns>Custom text</returns>
	public string GetCustomText()
	{
		return _customText;
	}

	/// <summary>
	/// Set custom text
	/// </summary>
	/// <param name="text">Custom text</param>
	public void SetCustomText(string text)
	{
		_customText = text;

		// Write to config
		BosMon.Prefs.BosMonConfigurationTools.WriteIfNotNull(_configurationStorage, StringTable.GetString(-275997232), text);
	}

	/// <summary>
	/// Read config.
	/// </summary>
	private void ReadConfig()
	{
		// Active
		_enabled = _configurationStorage.ReadBoolean(StringTable.GetString(-275997218));

		// Custom text
		_customText = _configurationStorage.ReadString(StringTable.GetString(-275997232));
	}

	/// <summary>
	/// Store config.
	/// </summary>
	private void StoreConfig()
	{
		// Our version
		_configurationStorage.Write(StringTable.GetString(-275997241), TelegramPopupActionProvider.DefaultActionId);

		// Active
		_configurationStorage.Write(StringTable.GetString(-275997218), _enabled);

		// Custom text
		_configurationStorage.Write(StringTable.GetString(-275997232), _customText);
	}

	/// <summary>
	/// Defaults used by ApplyTemplate: enabled true, type id -1, custom text the same as the field
	/// default.
	/// </summary>
	public BosMon.Prefs.TKeyVal<bool>[] BoolVariables => new[] {
		new BosMon.Prefs.TKeyVal<bool>(StringTable.GetString(-275997218), true),
	};

	public BosMon.Prefs.TKeyVal<int>[] IntVariables => new[] {
		new BosMon.Prefs.TKeyVal<int>(StringTable.GetString(-275997241), -1),
	};

	public BosMon.Prefs.TKeyVal<long>[] LongVariables => null;

	public BosMon.Prefs.TKeyVal<string>[] StringVariables => new[] {
		new BosMon.Prefs.TKeyVal<string>(StringTable.GetString(-275997232), StringTable.GetString(-275997971)),
	};

	public BosMon.Prefs.TKeyVal<bool>[] Sections => null;


	/// <summary>
	/// Clone object.
	/// </summary>
	/// <returns>Cloned object</returns>
	public object Clone()
	{
		// The copy shares the provider and settings references; only the storage is cut, so
		// changes to the clone never write into the source's config.
		var cloned = (AlarmSettingsTemplate)this.MemberwiseClone();

		// Copy some members by ourselves
		// No settings store
		cloned._configurationStorage = null;

		return cloned;
	}
}
