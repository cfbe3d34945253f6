/*
 * Keeps the plugin's settings in memory and mirrors them to an IBosMonConfigurationStorage. The
 * constructor hands this object to the storage as a template, then LoadSettings reads the scalar
 * values and turns each storage section whose name starts with "Config" into a source object,
 * chosen by a type string stored in that section. Each setter writes its value back at once under
 * the same key LoadSettings reads. Section objects sit in two lists whose combined order defines
 * the Config0..ConfigN names, and each add or remove updates the "lonSectionsConfigurations" count
 * to match them.
 */
using System;
using System.Collections.Generic;
using System.Text;

using BosMon;
using BosMon.Prefs;
using PelneNor.RepeatitionHandling;

internal sealed partial class SettingsTemplate : IBosMonConfigurationTemplate
{
	private IBosMonConfigurationStorage storage;
	private int deviceId;
	private string filterListFile;
	private string hostName = string.Empty;
	private long sameEventDistance = 7000;
	private REPEATITION_MODE sameEventMode = REPEATITION_MODE.RicEqualMessageLessOrEqual;
	private long repeatInterval = 7000;
	private List<SourceConfiguration> mainSections = new List<SourceConfiguration>();
	private List<MonitoredTelegramSource> otherSections = new List<MonitoredTelegramSource>();
	private WaveDemodController controller;

	public SettingsTemplate(WaveDemodController a, IBosMonConfigurationStorage c)
	{
		storage = c;
		controller = a;
		// ApplyTemplate receives this object, whose IntVariables, StringVariables and Sections
		// list the keys and defaults, and it is called before LoadSettings reads those keys.
		storage.ApplyTemplate(this);
		LoadSettings();
	}

	public int GetSelectedSourceId()
	{
		return deviceId;
	}

	public void SetSelectedSourceId(int a)
	{
		deviceId = a;
		storage.Write("DeviceID", deviceId);
	}

	public string GetDisplayName()
	{
		return hostName;
	}

	public void SetDisplayName(string a)
	{
		hostName = a;
		storage.Write("HostName", hostName);
	}

	public long GetRepetitionInterval()
	{
		return repeatInterval;
	}

	public void SetRepetitionInterval(long a)
	{
		repeatInterval = a;
		storage.Write("lonRepeatInterval", repeatInterval);
	}

	public REPEATITION_MODE GetRepetitionMode()
	{
		return sameEventMode;
	}

	public void SetRepetitionMode(REPEATITION_MODE a)
	{
		sameEventMode = a;
		storage.Write("eSameEventMode", ConvertMode(a));
	}

	public long GetRepetitionTimeout()
	{
		return sameEventDistance;
	}

	public void SetRepetitionTimeout(long a)
	{
		sameEventDistance = a;
		storage.Write("lonSameEventDistance", sameEventDistance);
	}

	/// <summary>
	/// Maps a mode to its stored number: RicEqualMessageLessOrEqual to 1, BestTelegram to 2, any
	/// other mode to 0.
	/// </summary>
	private int ConvertMode(REPEATITION_MODE a)
	{
		if (a == REPEATITION_MODE.RicEqualMessageLessOrEqual)
		{
			return 1;
		}

		if (a == REPEATITION_MODE.BestTelegram)
		{
			return 2;
		}

		return 0;
	}

	/// <summary>
	/// Inverse of the mapping above; any number other than 1 or 2 reads as RicEqual, so a stored 0
	/// and an out-of-range 5 both give RicEqual.
	/// </summary>
	private REPEATITION_MODE ConvertMode(int a)
	{
		if (a == 1)
		{
			return REPEATITION_MODE.RicEqualMessageLessOrEqual;
		}

		if (a == 2)
		{
			return REPEATITION_MODE.BestTelegram;
		}

		return REPEATITION_MODE.RicEqual;
	}

	private void LoadSettings()
	{
		deviceId = storage.ReadInteger("DeviceID");
		hostName = storage.ReadString("HostName");
		// ReadInteger results widen into the long fields; the template defaults for these two keys
		// are 7000, matching the field initialisers.
		sameEventDistance = storage.ReadInteger("lonSameEventDistance");
		// The path is stored with environment variables unexpanded (see SetExecutablePath) and
		// expanded here on read.
		filterListFile = BosMonEnvironment.ExpandEnvironmentVariables(storage.ReadString("strFilterListFile"));
		sameEventMode = ConvertMode(storage.ReadInteger("eSameEventMode"));
		repeatInterval = storage.ReadInteger("lonRepeatInterval");
		// An empty stored filter path falls back to PelneNor.dfl next to the executable, but
		// only if that file exists.
		if (string.IsNullOrEmpty(GetExecutablePath()))
		{
			string text = BosMonEnvironment.AppExecPath + "\\PelneNor.dfl";
			if (System.IO.File.Exists(text))
			{
				filterListFile = text;
			}
		}

		List<string> list = new List<string>();
		IBosMonConfigurationStorage[] sections = storage.Sections;
		foreach (IBosMonConfigurationStorage section in sections)
		{
			// Sections not named Config... are neither built nor queued for removal, but they
			// still count in storage.Sections in the check below.
			if (!section.Name.StartsWith("Config"))
			{
				continue;
			}

			// The section's type string, empty if absent, is compared with fixed resource strings;
			// the first three kinds go to mainSections, the last two to otherSections, and an
			// unknown type is queued for removal.
			string text2 = section.ReadString(ResourceStrings.GetString(1302172635), string.Empty);
			try
			{
				if (text2 == ResourceStrings.GetString(1302171755))
				{
					PocsagWaveDecoder decoder = new PocsagWaveDecoder(section);
					decoder.SetReceiver(controller);
					mainSections.Add(decoder);
				}
				else if (text2 == ResourceStrings.GetString(1302173672))
				{
					ZveiReceiver receiver = new ZveiReceiver(section);
					receiver.SetSource(controller);
					mainSections.Add(receiver);
				}
				else if (text2 == ResourceStrings.GetString(1302172449))
				{
					ChannelSettings channel = new ChannelSettings(section);
					channel.SetSession(controller);
					mainSections.Add(channel);
				}
				else if (text2 == ResourceStrings.GetString(1302171344))
				{
					ProviderSettings provider = new ProviderSettings(section);
					provider.SetSourceSettings(controller);
					otherSections.Add(provider);
				}
				else if (text2 == ResourceStrings.GetString(1302171342))
				{
					GroupedTelegramSource grouped = new GroupedTelegramSource(section);
					grouped.SetSourceSettings(controller);
					otherSections.Add(grouped);
				}
				else
				{
					list.Add(section.Name);
				}
			}
			catch (Exception errorObject)
			{
				// A section whose object fails to build is logged and queued for removal like an
				// unknown type, so one bad section does not stop the rest from loading.
				BosMon.Log.BosMonLog.WriteException(BosMon.Log.LogSeverity.Error, "Demodulation", "Konfiguration", "Fehler beim Ausführen der Objektmethode bei der Objekterstellung aus [" + section.Name + "].", errorObject);
				list.Add(section.Name);
			}
		}

		// Nothing is rewritten when no section was rejected and every storage section became an
		// object; three sections all built gives 3 == 3 and returns. A non-Config section makes
		// the counts differ and forces a renumber even with an empty list.
		if (list.Count <= 0 && mainSections.Count + otherSections.Count == storage.Sections.Length)
		{
			return;
		}

		foreach (string item in list)
		{
			storage.RemoveSection(item);
		}

		RenumberSections();
	}

	/// <summary>
	/// Renames the kept sections to Config0, Config1, ... in list order, main sections first, and
	/// stores the new count.
	/// </summary>
	private void RenumberSections()
	{
		List<IBosMonConfigurationStorage> list = new List<IBosMonConfigurationStorage>();
		foreach (SourceConfiguration item2 in mainSections)
		{
			list.Add(item2.Storage);
		}

		foreach (MonitoredTelegramSource item3 in otherSections)
		{
			list.Add(item3.Storage);
		}

		// Saving is suspended for the batch of renames and resumed in finally even if a rename
		// throws.
		storage.SuspendSave();
		try
		{
			// A first pass gives every section a temporary name, so in the second pass no section
			// is renamed to a Config name another kept section still holds; after removing Config1
			// of three, Config2 becomes Config1 only once the old names are gone.
			for (int j = 0; j < list.Count; j++)
			{
				list[j].Name = ResourceStrings.GetString(1302171315) + j;
			}

			for (int j = 0; j < list.Count; j++)
			{
				list[j].Name = "Config" + j;
			}

			storage.Write("lonSectionsConfigurations", list.Count);
		}
		finally
		{
			storage.ResumeSave();
		}
	}

	public string GetExecutablePath()
	{
		return filterListFile;
	}

	public void SetExecutablePath(string a)
	{
		filterListFile = a;
		storage.Write("strFilterListFile", BosMonEnvironment.UnExpandEnvironmentVariables(a));
	}

	public SourceConfiguration[] GetMainSections()
	{
		return mainSections.ToArray();
	}

	public MonitoredTelegramSource[] GetOtherSections()
	{
		return otherSections.ToArray();
	}

	public void AddOtherSection(MonitoredTelegramSource a)
	{
		// The new name uses the current total, which is the next free index because names are kept
		// contiguous; with Config0..Config2 present the new section becomes Config3.
		int num = mainSections.Count + otherSections.Count;
		string name = "Config" + num;
		IBosMonConfigurationStorage bosMonConfigurationStorage = storage.AddSection(name);
		a.Storage = bosMonConfigurationStorage;
		otherSections.Add(a);
		storage.Write("lonSectionsConfigurations", mainSections.Count + otherSections.Count);
	}

	public void AddMainSection(SourceConfiguration a)
	{
		int num = mainSections.Count + otherSections.Count;
		string name = "Config" + num;
		IBosMonConfigurationStorage bosMonConfigurationStorage = storage.AddSection(name);
		a.Storage = bosMonConfigurationStorage;
		mainSections.Add(a);
		storage.Write("lonSectionsConfigurations", mainSections.Count + otherSections.Count);
	}

	public void RemoveOtherSection(MonitoredTelegramSource a)
	{
		storage.RemoveSection(a.Storage.Name);
		otherSections.Remove(a);
		RenumberSections();
	}

	public void RemoveMainSection(SourceConfiguration a)
	{
		// The storage section is dropped first, then the object; RenumberSections then closes the
		// gap in the numbering.
		storage.RemoveSection(a.Storage.Name);
		mainSections.Remove(a);
		RenumberSections();
	}

	public void RemoveMainSections(SourceConfiguration[] a)
	{
		// All given sections are removed before a single renumber.
		foreach (SourceConfiguration item in a)
		{
			storage.RemoveSection(item.Storage.Name);
			mainSections.Remove(item);
		}

		RenumberSections();
	}

	public TKeyVal<bool>[] BoolVariables => null;

	public TKeyVal<int>[] IntVariables => new TKeyVal<int>[5]
	{
	new TKeyVal<int>("lonSectionsConfigurations", 0),
	new TKeyVal<int>("DeviceID", 0),
	new TKeyVal<int>("lonSameEventDistance", 7000),
	new TKeyVal<int>("lonRepeatInterval", 7000),
	new TKeyVal<int>("eSameEventMode", 1)
	};

	public TKeyVal<long>[] LongVariables => null;

	public TKeyVal<string>[] StringVariables => new TKeyVal<string>[2]
	{
	new TKeyVal<string>("HostName", string.Empty),
	new TKeyVal<string>("strFilterListFile", string.Empty)
	};

	public TKeyVal<bool>[] Sections
	{
		get
		{
			// Builds the expected section list Config0..Config(n-1) from the stored count; a count
			// of 0 returns null rather than an empty array.
			int num = storage.ReadInteger("lonSectionsConfigurations", 0);
			TKeyVal<bool>[] array = new TKeyVal<bool>[num];
			if (num > 0)
			{
				for (int i = 0; i < num; i++)
				{
					array[i] = new TKeyVal<bool>("Config" + i, val: false);
				}

				return array;
			}

			return null;
		}
	}
}
