/*
 * Keeps a fixed number of response-status entries, each bound to its own numbered configuration
 * section whose name is a string-table prefix followed by the index 0 to count-1. Given a storage,
 * the template is applied to it and the sections are read, with missing, unreadable or mismatched
 * sections replaced by fresh entries. SetStorage applies the template to a new storage and gives
 * the existing entries new sections there. Through the template interface the storage sees only
 * the list of section names; the four variable arrays are null.
 */
using System.Linq;
using System.Collections.Generic;

using BosMon;
using BosMon.Prefs;
using BosMon.Log;
using BosMon.Exceptions;

using ResponseManager;

sealed class ConfigurationSectionTemplate : ResponseStatusCollection, IBosMonConfigurationTemplate
{
	IBosMonConfigurationStorage storage;
	/// <summary>
	/// The number of entries and sections, fixed at construction, so indexes run 0 to count-1.
	/// </summary>
	readonly int count;

	/// <summary>
	/// This constructor leaves storage null, so LoadSections and RecreateSections throw until a
	/// non-null storage is set.
	/// </summary>
	public ConfigurationSectionTemplate(int count)
	{
		this.count = count;
	}

	public ConfigurationSectionTemplate(int count, IBosMonConfigurationStorage storage) : this(count)
	{
		this.storage = storage ?? throw new BosMonArgumentNullException();
		// The template is applied before any section is read, so the section list from Sections
		// has reached the storage first.
		this.storage.ApplyTemplate(this);
		LoadSections();
	}

	public IBosMonConfigurationStorage GetStorage()
	{
		return storage;
	}

	/// <summary>
	/// Passing null only drops the reference and leaves the entries and their current sections
	/// untouched.
	/// </summary>
	public void SetStorage(IBosMonConfigurationStorage value)
	{
		storage = value;
		if(storage != null)
		{
			storage.ApplyTemplate(this);
			RecreateSections();
		}
	}

	public void LoadSections()
	{
		if(storage == null)
			throw new BosMonInternalException(StringTable.Get(1770924306));

		IBosMonConfigurationStorage section;

		for(int i = 0; i < count; i++)
		{
			ResponseStatusEntry entry = null;
			// For count 3 this reads the prefix plus 0, 1 and 2; an entry that fails to build is
			// logged as a warning and handled below like a missing section.
			if(GetStorage().TryGetSection(StringTable.Get(1770924303) + i.ToString(), out section))
			{
				try
				{
					entry = new ResponseStatusEntry(section);
				}
				catch(System.Exception ex)
				{
					BosMonLog.WriteException(LogSeverity.Warning, StringTable.Get(1770924841), StringTable.Get(1770924332), ex);
				}
			}

			// a section that holds no status yet (its value reads as the default -1) is made like a missing one
			if(entry != null && entry.Value != i)
				entry = null;

			// A leftover section is removed before a new one is added under the same name, so the
			// entry for index i always gets an empty section.
			if(entry == null)
			{
				if(GetStorage().SectionExists(StringTable.Get(1770924303) + i.ToString()))
					GetStorage().RemoveSection(StringTable.Get(1770924303) + i.ToString());

				entry = new ResponseStatusEntry(i);
				entry.Storage = GetStorage().AddSection(StringTable.Get(1770924303) + i.ToString());
			}

			GetItems().Add(i, entry);
		}
	}

	public void RecreateSections()
	{
		if(storage == null)
			throw new BosMonInternalException(StringTable.Get(1770924306));

		// Walks the entries already held rather than count, keeping their values in memory while
		// each gets a freshly added section in the current storage.
		foreach(KeyValuePair<int, ResponseStatusEntry> kvp in (IDictionary<int, ResponseStatusEntry>)(object)GetItems())
		{
			if(GetStorage().SectionExists(StringTable.Get(1770924303) + kvp.Key.ToString()))
				GetStorage().RemoveSection(StringTable.Get(1770924303) + kvp.Key.ToString());

			kvp.Value.Storage = GetStorage().AddSection(StringTable.Get(1770924303) + kvp.Key.ToString());
		}
	}

	#region "IBosMonConfigurationTemplate Members"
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
			return null;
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
			return null;
		}
	}

	/// <summary>
	/// Builds a new array on each read, one name per index 0 to count-1, each paired with false.
	/// </summary>
	public TKeyVal<bool>[] Sections
	{
		get => GetSectionEntries().ToArray();
	}

	IEnumerable<TKeyVal<bool>> GetSectionEntries()
	{
		for(int i = 0; i < count; i++)
			yield return new TKeyVal<bool>(StringTable.Get(1770924303) + i.ToString(), false);
	}
	#endregion
}
