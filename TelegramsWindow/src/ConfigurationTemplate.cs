using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;

/// <summary>
/// Configuration template that can be used to load and store
/// the channel modes, the interval and the section configurations.
/// </summary>
internal sealed class ConfigurationTemplate : IBosMonConfigurationTemplate {
	private static readonly string KeyInterval = ResourceStrings.GetString(-2076586250);
	private static readonly string KeyPrimaryMode = ResourceStrings.GetString(-2076586235);
	private static readonly string KeySecondaryMode = ResourceStrings.GetString(-2076586211);
	private static readonly string KeySectionCount = ResourceStrings.GetString(-2076586191);
	private static readonly string KeySectionPrefix = ResourceStrings.GetString(-2076586169);

	/// <summary>
	/// The configuration storage that we write our setting to.
	/// </summary>
	private IBosMonConfigurationStorage _storage;

	/// <summary>
	/// The interval, always positive.
	/// </summary>
	private int _interval;

	/// <summary>
	/// The primary channel mode.
	/// </summary>
	private ChannelFlags _primaryMode;

	/// <summary>
	/// The secondary channel mode.
	/// </summary>
	private ChannelFlags _secondaryMode;

	/// <summary>
	/// List of the section configurations.
	/// </summary>
	private List<MainFormConfiguration> _sections = new List<MainFormConfiguration>();

	/// <summary>
	/// Creates a new configuration template instance.
	/// </summary>
	/// <param name="storage">The storage that we read information from.</param>
	/// <exception cref="BosMonArgumentNullException">If the storage is null.</exception>
	public ConfigurationTemplate(IBosMonConfigurationStorage storage) {
		if(storage == null) {
			throw new BosMonArgumentNullException();
		}

		_storage = storage;
		// The template is applied before any read so that missing keys are filled with the
		// defaults from IntVariables and Sections.
		_storage.ApplyTemplate(this);

		// Fall back to the default if the stored interval is not positive.
		_interval = _storage.ReadInteger(KeyInterval);
		// A stored interval of zero or less becomes 1000, which keeps the field positive as
		// SetInterval requires.
		if(_interval <= 0) {
			_interval = 1000;
		}

		int mode = _storage.ReadInteger(KeyPrimaryMode);

		try {
			// Casting an int to an enum never throws, so any stored number, including ones that
			// match no flag, becomes the mode as it is.
			_primaryMode = (ChannelFlags)mode;
		} catch(Exception) {
			_primaryMode = ChannelFlags.None;
		}

		mode = _storage.ReadInteger(KeySecondaryMode);

		try {
			_secondaryMode = (ChannelFlags)mode;
		} catch(Exception) {
			_secondaryMode = ChannelFlags.None;
		}

		int count = _storage.ReadInteger(KeySectionCount);

		int readIndex = 0;
		for(int sourceID = 0; sourceID < count; sourceID++) {
			if(_storage.SectionExists(KeySectionPrefix + sourceID.ToString())) {
				var section = _storage.GetSection(KeySectionPrefix + sourceID.ToString());
				try {
					var configuration = new MainFormConfiguration(section);
					_sections.Add(configuration);
					readIndex++;
				} catch(Exception ex) {
					BosMonLog.WriteLine(LogSeverity.Error, ResourceStrings.GetString(-2076580958), ResourceStrings.GetString(-2076586163), ResourceStrings.GetString(-2076586160) + ex.Message + ResourceStrings.GetString(-2076586139) + ex.StackTrace);
					// A section that fails to load is removed at once, so the same broken data is
					// not read again on the next start.
					_storage.RemoveSection(section);
				}
			}
		}

		// A count that differs from the number of sections read means a section was missing or
		// broken and was dropped; for example, with count 4 and section 1 broken, three sections
		// remain and must become 0 to 2.
		if(readIndex != count) {
			// We must have skipped at least one broken configuration storage. We have to re-write the
			// sections so that they're sequentual again.
			for(int sourceID = 0; sourceID < readIndex; sourceID++) {
				// This relies on the storage listing the surviving sections in their original
				// order after the broken ones were removed, so position sourceID matches the
				// sourceID-th section read.
				_storage.Sections[sourceID].Name = KeySectionPrefix + sourceID.ToString();
			}

			// Then remove the remaining ones. Note that readIndex does not necessarily match with the
			// actual config storage index due to IDs that were skipped.
			for(int sourceID = readIndex; sourceID < count; sourceID++) {
				// Names from readIndex up to the old count can still linger under their old
				// numbers, so they are removed by name; names that no longer exist are among them.
				_storage.RemoveSection(KeySectionPrefix + sourceID.ToString());
			}

			// The count is written last so it only covers sections that are numbered without gaps.
			_storage.Write(KeySectionCount, readIndex);
		}
	}

	/// <summary>
	/// Returns the primary channel mode.
	/// </summary>
	public ChannelFlags GetPrimaryMode() {
		return _primaryMode;
	}

	/// <summary>
	/// Sets and stores the primary channel mode.
	/// </summary>
	public void SetPrimaryMode(ChannelFlags mode) {
		_primaryMode = mode;
		_storage.Write(KeyPrimaryMode, (int)mode);
	}

	/// <summary>
	/// Returns the secondary channel mode.
	/// </summary>
	public ChannelFlags GetSecondaryMode() {
		return _secondaryMode;
	}

	/// <summary>
	/// Sets and stores the secondary channel mode.
	/// </summary>
	public void SetSecondaryMode(ChannelFlags mode) {
		_secondaryMode = mode;
		_storage.Write(KeySecondaryMode, (int)mode);
	}

	/// <summary>
	/// Returns the interval.
	/// </summary>
	public int GetInterval() {
		return _interval;
	}

	/// <summary>
	/// Sets and stores the interval.
	/// </summary>
	/// <exception cref="BosMonArgumentException">If the interval is not positive.</exception>
	public void SetInterval(int interval) {
		if(interval <= 0) {
			throw new BosMonArgumentException();
		}

		_interval = interval;
		_storage.Write(KeyInterval, interval);
	}

	/// <summary>
	/// Returns a copy of the section configurations.
	/// </summary>
	public MainFormConfiguration[] GetSections() {
		return _sections.ToArray();
	}

	/// <summary>
	/// Adds a new section configuration at the end of the list and stores the new count.
	/// </summary>
	public MainFormConfiguration AddSection() {
		int index = _sections.Count;
		// A section left under the next free number would clash with the new one, so it is removed
		// before the new section is added.
		if(_storage.SectionExists(KeySectionPrefix + index.ToString())) {
			// Leftover of an earlier configuration.
			_storage.RemoveSection(KeySectionPrefix + index.ToString());
		}

		var section = new MainFormConfiguration(_storage.AddSection(KeySectionPrefix + index.ToString()));
		_sections.Add(section);
		_storage.Write(KeySectionCount, _sections.Count);
		return section;
	}

	/// <summary>
	/// Removes a section configuration and renumbers the remaining ones.
	/// </summary>
	/// <exception cref="BosMonArgumentNullException">If the section is null.</exception>
	public void RemoveSection(MainFormConfiguration section) {
		if(section == null) {
			throw new BosMonArgumentNullException();
		}

		// The section is removed from storage by its current name before renumbering, because
		// renumbering would move another section onto that name.
		_storage.RemoveSection(section.Storage.Name);
		_sections.Remove(section);
		for(int index = 0; index < _sections.Count; index++) {
			// Names are reassigned from 0 so they stay contiguous and match the positions in the
			// list, which later loads rely on.
			_sections[index].Storage.Name = KeySectionPrefix + index.ToString();
		}

		_storage.Write(KeySectionCount, _sections.Count);
	}

	/// <summary>
	/// Clears the list of section configurations.
	/// </summary>
	public void ClearSections() {
		// Only the in-memory list is cleared; the stored sections and the stored count stay as
		// they are.
		_sections.Clear();
	}

	public TKeyVal<bool>[] BoolVariables {
		get {
			return null;
		}
	}

	public TKeyVal<int>[] IntVariables {
		get {
			return new TKeyVal<int>[] {
				new TKeyVal<int>(KeySectionCount, 0),
				new TKeyVal<int>(KeyPrimaryMode, 1),
				new TKeyVal<int>(KeySecondaryMode, 6),
				new TKeyVal<int>(KeyInterval, 1000)
			};
		}
	}

	public TKeyVal<long>[] LongVariables {
		get {
			return null;
		}
	}

	public TKeyVal<string>[] StringVariables {
		get {
			return null;
		}
	}

	public TKeyVal<bool>[] Sections {
		get {
			// The template lists one section name for each stored count, and returns null instead
			// of an empty array when the count is zero or less.
			int count = _storage.ReadInteger(KeySectionCount, 0);
			var sections = new TKeyVal<bool>[count];
			if(count > 0) {
				for(int index = 0; index < count; index++) {
					sections[index] = new TKeyVal<bool>(KeySectionPrefix + index.ToString(), false);
				}
				return sections;
			}
			return null;
		}
	}
}
