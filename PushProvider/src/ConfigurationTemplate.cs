/*
 * Holds one plugin configuration made of scalar settings and five SettingEntry slots. _readFile
 * and _writeFile persist it to an XML settings file through XmlSettings. A separate optional
 * storage object holds the UID and each slot's PendingValue. Once the read-only flag is set, most
 * setters throw. The copy constructors assign a fresh UID unless one is passed in, while Clone
 * keeps the UID and shares the storage.
 */
using System;
using BosMon.Prefs;
using BosMon.Exceptions;
using BosMon.Utils;

internal sealed partial class ConfigurationTemplate : IBosMonConfigurationTemplate, ICloneable
{
	/// <summary>
	/// Key, Value and IsSet go to the file under 0-based suffixes. PendingValue goes to storage
	/// under 1-based Account_Mask keys, so entries[0] becomes Account_Address+"0" in the file and
	/// Account_Mask+"1" in storage.
	/// </summary>
	public sealed class SettingEntry : ICloneable
	{
		public string Key;
		public string Value;
		public bool IsSet;
		public string PendingValue;

		public SettingEntry(string key, string value, bool isSet)
		{
			Key				= key;
			Value			= value;
			IsSet			= isSet;
			PendingValue	= string.Empty;
		}

		public SettingEntry()
		{
			Key				= string.Empty;
			Value			= string.Empty;
			PendingValue	= string.Empty;
			IsSet			= false;
		}

		public object Clone()
		{
			// A memberwise copy of the four fields. Since they are strings and a bool, changing
			// the clone leaves the source unchanged.
			return MemberwiseClone();
		}
	}

	private int						configurationUID;
	private ScriptHost				configFile;
	private bool					locked;
	private IBosMonConfigurationStorage	storage;

	private string					name			= "PushProvider";
	private string					description		= string.Empty;
	private string					address			= string.Empty;
	private string					templateText	= string.Empty;
	private string					token			= "PushProviderConfiguration.xml";
	private AlertMode				mode			= AlertMode.PluginOwnDirectory;
	private string					configPath		= string.Empty;
	private string					fileName		= string.Empty;
	private string					comments		= string.Empty;
	/// <summary>
	/// The length is fixed at five, which matches the five Account_Mask keys declared in
	/// StringVariables. Every loop in the class uses entries.Length.
	/// </summary>
	private SettingEntry[]			entries			= new SettingEntry[5];

	public ConfigurationTemplate()
	{
		// configFile stays unset here and is only created by SetConfigPath.
		configurationUID = Misc.CreateUID();

		for (int i = 0; i < entries.Length; ++i)
			entries[i] = new SettingEntry();
	}

	public ConfigurationTemplate(ConfigurationTemplate copy)
	{
		if (copy == null)
			throw new BosMonArgumentNullException();

		configurationUID	= Misc.CreateUID();
		address				= copy.address;
		token				= copy.token;
		fileName			= copy.fileName;
		name				= copy.name;
		description			= copy.description;
		mode				= copy.mode;
		templateText		= copy.templateText;
		configPath			= copy.configPath;
		// Builds a new ScriptHost from the copied path instead of sharing the source's instance.
		configFile			= new ScriptHost(configPath);
		comments			= copy.comments;

		for (int i = 0; i < entries.Length; ++i)
			entries[i] = (SettingEntry)copy.entries[i].Clone();
	}

	/// <summary>
	/// The same as the copy constructor, except the caller chooses the UID.
	/// </summary>
	public ConfigurationTemplate(int uid, ConfigurationTemplate copy)
	{
		if (copy == null)
			throw new BosMonArgumentNullException();

		configurationUID	= uid;
		address				= copy.address;
		token				= copy.token;
		fileName			= copy.fileName;
		name				= copy.name;
		description			= copy.description;
		mode				= copy.mode;
		templateText		= copy.templateText;
		configPath			= copy.configPath;
		configFile			= new ScriptHost(configPath);
		comments			= copy.comments;

		for (int i = 0; i < entries.Length; ++i)
			entries[i] = (SettingEntry)copy.entries[i].Clone();
	}

	public ConfigurationTemplate(ConfigurationTemplate copy, IBosMonConfigurationStorage newStorage)
	{
		if (copy == null || newStorage == null)
			throw new BosMonArgumentNullException();

		configurationUID	= Misc.CreateUID();
		address				= copy.address;
		token				= copy.token;
		fileName			= copy.fileName;
		name				= copy.name;
		description			= copy.description;
		mode				= copy.mode;
		templateText		= copy.templateText;
		configPath			= copy.configPath;
		configFile			= new ScriptHost(configPath);
		comments			= copy.comments;

		for (int i = 0; i < entries.Length; ++i)
			entries[i] = (SettingEntry)copy.entries[i].Clone();

		// Storage is assigned before ReadEntriesFromStorage, which then replaces the copied UID
		// and pending values with those held in storage.
		storage = newStorage;
		ReadEntriesFromStorage();
	}

	public ConfigurationTemplate(string searchFile)
	{
		if (searchFile == null)
			throw new BosMonArgumentNullException();

		fileName = searchFile;
		// The file must be read first, because configPath, from which the ScriptHost is built,
		// comes from the file.
		_readFile();
		configFile = new ScriptHost(configPath);
	}

	public ConfigurationTemplate(string searchFile, IBosMonConfigurationStorage newStorage)
	{
		if (searchFile == null || newStorage == null)
			throw new BosMonArgumentNullException();

		fileName = searchFile;
		_readFile();
		storage = newStorage;
		// Overrides the UID read from the file with the one held in storage.
		ReadEntriesFromStorage();
		configFile = new ScriptHost(configPath);
	}

	public string GetComments()
	{
		return comments;
	}

	public void SetComments(string comments)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.comments = comments;
	}

	public string GetToken()
	{
		return token;
	}

	public void SetToken(string token)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.token = token;
	}

	public int GetUid()
	{
		return configurationUID;
	}

	public string GetDisplayName()
	{
		return name;
	}

	public void SetDisplayName(string name)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.name = name;
	}

	public string GetLabel()
	{
		return description;
	}

	public void SetLabel(string description)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.description = description;
	}

	public string GetAddress()
	{
		return address;
	}

	public void SetAddress(string address)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.address = address;
	}

	public AlertMode GetMode()
	{
		return mode;
	}

	public void SetMode(AlertMode newMode)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		mode = newMode;
	}

	public string GetTemplateText()
	{
		return templateText;
	}

	public void SetTemplateText(string templateText)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		this.templateText = templateText;
	}

	/// <summary>
	/// Returns the live array, so callers edit this object's entries directly and the read-only
	/// flag does not block those edits.
	/// </summary>
	public SettingEntry[] GetEntries()
	{
		return entries;
	}

	public IBosMonConfigurationStorage GetStorage()
	{
		return storage;
	}

	/// <summary>
	/// Passing null detaches storage. A non-null storage first gets this template applied, then
	/// receives this object's UID.
	/// </summary>
	public void AttachStorage(IBosMonConfigurationStorage storage)
	{
		this.storage = storage;

		if (storage != null)
		{
			storage.ApplyTemplate(this);

			this.storage.Write(StringTable.Configuration_UID, configurationUID);
		}
	}

	public bool GetIsReadOnly()
	{
		return locked;
	}

	public void SetIsReadOnly(bool locked)
	{
		this.locked = locked;
	}

	public string GetFileName()
	{
		return fileName;
	}

	public void SetFileName(string path)
	{
		fileName = path;
	}

	public string GetConfigPath()
	{
		return configPath;
	}

	public void SetConfigPath(string configPath)
	{
		if (locked)
			throw new BosMonInternalException(StringTable.BE2050);

		// The ScriptHost is created before either field is assigned, so if its constructor throws,
		// both the path and the host keep their old values.
		ScriptHost newConfigFile = new ScriptHost(configPath);

		this.configPath	= configPath;
		configFile		= newConfigFile;
	}

	public ScriptHost GetConfigFile()
	{
		return configFile;
	}

	public string ModeToString()
	{
		// Only PluginSharedDirectory maps to the shared-directory text. Every other mode value
		// yields the own-directory text.
		switch (mode)
		{
			case AlertMode.PluginSharedDirectory:
			{
				return StringTable.CFG_MODE_SHAREDDIR;
			}
		}

		return StringTable.CFG_MODE_OWNDIR;
	}

	public void Save()
	{
		if (locked)
			throw new BosMonIOException(StringTable.BE2030);

		// SaveAs clears the read-only flag before writing, so an explicit SaveAs to a path also
		// unlocks the object.
		SaveAs(fileName);
	}

	public void SaveAs(string newFilePath)
	{
		fileName = newFilePath;
		locked = false;

		_writeFile();
	}

	private void _readFile()
	{
		XmlSettings	file = new XmlSettings();

		file.Load(fileName, true);

		// The plugin tag and version must match exactly, and the thrown message embeds the file
		// name. Missing keys fall back to the defaults given in each Get call.
		if (file.GetString(StringTable.FileHeader_PluginTag, String.Empty) != StringTable.FileHeader_PluginTagIdent)
			throw new BosMonIOException(StringTable.BE2100 + fileName + StringTable.BE2105);

		if (file.GetString(StringTable.FileHeader_Version, String.Empty) != StringTable.FileHeader_LastVersion)
			throw new BosMonIOException(StringTable.BE2100 + fileName + StringTable.BE2120);

		configurationUID	= file.GetInt(StringTable.Configuration_UID,		0);
		name				= file.GetString(StringTable.Configuration_Name,		StringTable.Configuration_DefaultName);
		description			= file.GetString(StringTable.Configuration_Desc,		string.Empty);
		address				= file.GetString(StringTable.Configuration_WorkingDir,	string.Empty);
		// The mode is compared after upper-casing, so any value other than the shared-directory
		// text selects the own-directory mode.
		if (file.GetString(StringTable.Configuration_Mode, StringTable.CFG_MODE_OWNDIR).ToUpper() == StringTable.CFG_MODE_SHAREDDIR)
			mode = AlertMode.PluginSharedDirectory;
		else
			mode = AlertMode.PluginOwnDirectory;
		// The key names of the settings below differ from the field names: templateText is stored
		// under Configuration_APIKey, token under Configuration_UserAgent and comments under
		// Configuration_Filter.
		templateText	= file.GetString(StringTable.Configuration_APIKey, string.Empty);
		token			= file.GetString(StringTable.Configuration_UserAgent, string.Empty);
		comments		= file.GetString(StringTable.Configuration_Filter, string.Empty);
		configPath		= file.GetString(StringTable.Configuration_XmlTemplateFile, string.Empty);

		for (int i = 0; i < entries.Length; i++)
		{
			entries[i] = new SettingEntry(
				file.GetString(StringTable.Account_Address + i.ToString(),	string.Empty),
				file.GetString(StringTable.Account_Secret + i.ToString(),		string.Empty),
				file.GetString(StringTable.Account_Enabled + i.ToString(),	StringTable.Misc_No) == StringTable.Misc_Yes ? true : false
			);
		}
	}

	private void _writeFile()
	{
		XmlSettings	file = new XmlSettings();

		file.SetString(StringTable.FileHeader_PluginTag,			StringTable.FileHeader_PluginTagIdent);
		file.SetInt(StringTable.FileHeader_Version,				1);
		file.SetInt(StringTable.Configuration_UID,				configurationUID);
		file.SetString(StringTable.Configuration_Name,			name);
		file.SetString(StringTable.Configuration_Desc,			description);
		file.SetString(StringTable.Configuration_WorkingDir,		address);
		file.SetString(StringTable.Configuration_Mode,			mode == AlertMode.PluginSharedDirectory ? StringTable.CFG_MODE_SHAREDDIR : StringTable.CFG_MODE_OWNDIR);
		file.SetString(StringTable.Configuration_APIKey,			templateText);
		file.SetString(StringTable.Configuration_UserAgent,		token);
		file.SetString(StringTable.Configuration_XmlTemplateFile,	configPath);
		file.SetString(StringTable.Configuration_Filter,			comments);

		// Each slot writes three keys with suffixes 0 to 4, mirroring what _readFile reads.
		for (int i = 0; i < entries.Length; ++i)
		{
			SettingEntry entry = entries[i];

			file.SetString(StringTable.Account_Address + i.ToString(),	entry.Key);
			file.SetString(StringTable.Account_Secret  + i.ToString(),	entry.Value);
			file.SetString(StringTable.Account_Enabled + i.ToString(),	entry.IsSet ? StringTable.Misc_Yes : StringTable.Misc_No);
		}

		file.Save(fileName, true);
	}

	/// <summary>
	/// Copies each slot's Value into PendingValue, which is what WriteEntriesToStorage persists.
	/// </summary>
	public void CommitEntries()
	{
		foreach (SettingEntry entry in entries)
			entry.PendingValue = entry.Value;
	}

	/// <summary>
	/// Expects storage to be attached and overwrites both the UID and each PendingValue.
	/// </summary>
	public void ReadEntriesFromStorage()
	{
		configurationUID = storage.ReadInteger(StringTable.Configuration_UID);

		for (int i = 0; i < entries.Length; ++i)
			entries[i].PendingValue = storage.ReadString(StringTable.Account_Mask + (i + 1).ToString());
	}

	public void WriteEntriesToStorage()
	{
		if (storage == null)
			throw new BosMonInternalException(StringTable.BE2150);

		// The writes are bracketed by SuspendSave and ResumeSave, and the finally block resumes
		// saving even if a write throws.
		storage.SuspendSave();
		try
		{
			storage.Write(StringTable.Configuration_UID, configurationUID);

			for (int i = 0; i < entries.Length; ++i)
				storage.Write(StringTable.Account_Mask + (i + 1).ToString(), entries[i].PendingValue);
		}
		finally
		{
			storage.ResumeSave();
		}
	}

	public override string ToString()
	{
		return name;
	}

	public TKeyVal<bool>[] BoolVariables
	{
		get
		{
			return null;
		}
	}

	public TKeyVal<int>[] IntVariables
	{
		get
		{
			// Declares the UID as the only integer variable, with a default of 0.
			return new TKeyVal<int>[]
			{
				new TKeyVal<int>(
					StringTable.Configuration_UID,
					0
				)
			};
		}
	}

	public TKeyVal<long>[] LongVariables
	{
		get
		{
			return null;
		}
	}

	public TKeyVal<string>[] StringVariables
	{
		get
		{
			return new TKeyVal<string>[]
			{
				new TKeyVal<string>(
					StringTable.Account_Mask + "1",
					string.Empty
				),
				new TKeyVal<string>(
					StringTable.Account_Mask + "2",
					string.Empty
				),
				new TKeyVal<string>(
					StringTable.Account_Mask + "3",
					string.Empty
				),
				new TKeyVal<string>(
					StringTable.Account_Mask + "4",
					string.Empty
				),
				new TKeyVal<string>(
					StringTable.Account_Mask + "5",
					string.Empty
				)
			};
		}
	}

	public TKeyVal<bool>[] Sections
	{
		get
		{
			return null;
		}
	}

	public object Clone()
	{
		// The copy constructor assigns a new UID, so the clone gets the original UID back and
		// shares the same storage reference.
		ConfigurationTemplate c = new ConfigurationTemplate(this);

		c.configurationUID	= GetUid();
		c.storage			= GetStorage();

		return c;
	}
}
