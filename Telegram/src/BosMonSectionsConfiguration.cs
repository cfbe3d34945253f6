/*
 * Keeps two lists of configuration entries on top of the base configuration: bots, held live in a
 * list, and accounts, held as an array. Each list is stored as sections named by a prefix plus a
 * zero-based index, next to an integer count entry. ReadConfiguration loads both lists after the
 * base read. AddItem and RemoveItem keep the bot section names contiguous and rewrite the count at
 * once, while SaveItems rebuilds the account sections inside one suspended save.
 */
using System.Collections.Generic;
using BosMon.Log;
using BosMon.Prefs;

internal sealed class BosMonSectionsConfiguration : BosMonConfiguration {
	private readonly List<BotConfiguration> bots = new List<BotConfiguration>();
	private AccountPrefsConfiguration[] accounts = new AccountPrefsConfiguration[0];

	public BosMonSectionsConfiguration(IBosMonConfigurationStorage storage) : base(storage) {
	}

	public AccountPrefsConfiguration[] GetLoadedItems() {
		return accounts;
	}

	/// <summary>
	/// Each item gets a fresh section at its position and takes it as its storage. With Storage
	/// null only the in-memory array changes; a null items writes a count of 0 and leaves the array
	/// null.
	/// </summary>
	public void SaveItems(AccountPrefsConfiguration[] items) {
		if(Storage != null) {
			SuspendSave();
			try {
				int count = 0;
				if(items != null) {
					foreach(AccountPrefsConfiguration item in items) {
						base.RemoveSection(ResourceStrings2.GetString(694527804) + count);
						item.Storage = Storage.AddSection(ResourceStrings2.GetString(694527804) + count);
						++count;
					}
				}
				Write(ResourceStrings2.GetString(694527816), count);
			}
			finally {
				// In finally so saving resumes even if adding or removing a section throws.
				ResumeSave();
			}
		}
		accounts = items;
	}

	public IReadOnlyList<BotConfiguration> GetItems() {
		return bots;
	}

	public BotConfiguration AddItem() {
		// Naming by the count before adding keeps indices contiguous: with two bots the new
		// section ends in 2 and the stored count becomes 3.
		BotConfiguration bot = new BotConfiguration(Storage.AddSection(ResourceStrings2.GetString(694527839) + bots.Count));
		bots.Add(bot);
		Storage.Write(ResourceStrings2.GetString(694527829), bots.Count);
		return bot;
	}

	public void RemoveItem(BotConfiguration bot) {
		Storage.RemoveSection(bot.Storage.Name);
		bots.Remove(bot);
		// Renumbers the remaining bots so names stay contiguous: removing the middle of three
		// renames the last one to index 1 and stores a count of 2.
		for(int index = 0; index < bots.Count; index++) {
			bots[index].Storage.Name = ResourceStrings2.GetString(694527839) + index;
		}
		Storage.Write(ResourceStrings2.GetString(694527829), bots.Count);
	}

	private void ReadBots() {
		// bots is only appended to here, so this expects it to start empty.
		int count = Storage.ReadInteger(ResourceStrings2.GetString(694527829));
		for(int index = 0; index < count; index++) {
			IBosMonConfigurationStorage section;
			if(Storage.TryGetSection(ResourceStrings2.GetString(694527839) + index, out section)) {
				try {
					BotConfiguration bot = new BotConfiguration(section);
					bots.Add(bot);
				}
				catch(System.Exception ex) {
					BosMonLog.WriteException(LogSeverity.Warning, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694527990), ex);
					// A section that fails to load is logged and deleted, so it is not retried on
					// the next read.
					Storage.RemoveSection(section);
				}
			}
		}
		// Missing or deleted sections leave gaps, so the surviving bots are renamed to indices 0
		// upward.
		if(bots.Count != count) {
			for(int index = 0; index < bots.Count; index++) {
				bots[index].Storage.Name = ResourceStrings2.GetString(694527839) + index;
			}
		}
	}

	private void ReadAccounts() {
		int count = base.ReadInteger(ResourceStrings2.GetString(694527816));
		List<AccountPrefsConfiguration> list = new List<AccountPrefsConfiguration>(count);
		for(int index = 0; index < count; index++) {
			try {
				AccountPrefsConfiguration account = new AccountPrefsConfiguration(base.GetSection(ResourceStrings2.GetString(694527804) + index));
				list.Add(account);
			}
			catch(System.Exception ex) {
				BosMonLog.WriteException(LogSeverity.Warning, ResourceStrings2.GetString(694526565), ResourceStrings2.GetString(694527847), ex);
			}
		}
		accounts = list.ToArray();
	}

	public override void ReadConfiguration() {
		base.ReadConfiguration();
		ReadBots();
		ReadAccounts();
	}

	public override TKeyVal<bool>[] Sections {
		get {
			return Merge(base.Sections, Merge(CreateSectionNames(ResourceStrings2.GetString(694527829), ResourceStrings2.GetString(694527839)), CreateSectionNames(ResourceStrings2.GetString(694527816), ResourceStrings2.GetString(694527804))));
		}
	}

	public override TKeyVal<int>[] IntVariables {
		get {
			// Both count entries default to 0, so a configuration without them reads as empty
			// lists.
			return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(ResourceStrings2.GetString(694527829), 0), new TKeyVal<int>(ResourceStrings2.GetString(694527816), 0) });
		}
	}
}
