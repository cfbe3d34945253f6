/*
 * Holds the settings of one notification action: the target action, a label, a comment, an enabled
 * flag, an address index and the recipient accounts, chosen either by listing device accounts or
 * by account tags. Each setter stores its field and passes the value to WriteIfNotNull under a key
 * taken from StringTable. ReadConfiguration and WriteConfiguration move all fields between the
 * base configuration and this object in one pass, and PrepareConfiguration first turns an older
 * per-section subscriber list into the id list that ReadConfiguration parses. GetMatchingAccounts
 * and FindTargetItem resolve the stored ids against the host's access manager and the provider's
 * action store, and Name builds its display text from both.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BosMon;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;

using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed class NotifyActionSettings : BosMonConfiguration, IActionSettings, ICloneable
{
        /// <summary>
        /// Manual and Devices share the value 0, so both pick explicitly listed device accounts.
        /// ReadConfiguration's case-insensitive TryParse accepts either name, and ToString of 0
        /// yields one of the two.
        /// </summary>
        public enum AccountSelectionMode
        {
                Manual = 0,
                Devices = Manual,
                Tags = 1,
        };
        #region Variables
        private readonly AlarmActionProvider provider;

        /// <summary>
        /// Both lazy arrays are filled by id in ReadConfiguration and by object in the setters.
        /// WriteConfiguration writes their Ids, while GetMatchingAccounts and the getters read
        /// their Values.
        /// </summary>
        LazyAccountTagsArray tags = new LazyAccountTagsArray();
        LazyAccountsArray<IDeviceAccountSettings> accounts = new LazyAccountsArray<IDeviceAccountSettings>();

        private int id;
        private int addressIndex; 
        /// <summary>
        /// A negative id means no target: FindTargetItem returns null for it, and
        /// SetTargetItem(null) stores -1.
        /// </summary>
        private int targetId = -1;
        /// <summary>
        /// These starting values match the string defaults listed in StringVariables.
        /// </summary>
        private string label = "TELEGRAMS_IN";
        private string comment = "ALARMED";
        private bool enabled = true;
        private AccountSelectionMode selectionMode;

        #endregion
        #region Constructors

        public NotifyActionSettings(AlarmActionProvider provider)
        {
                this.provider = provider;
        }

        /// <summary>
        /// Fills every field from the given storage right away, so the object is usable without a
        /// later ReadConfiguration call.
        /// </summary>
        public NotifyActionSettings(AlarmActionProvider provider, IBosMonConfigurationStorage storage)
        {
                this.provider = provider;
                LoadStorage(storage);
        }

        #endregion
        #region Properties

        public AccountSelectionMode GetAccountSelectionMode()
        {
                return selectionMode;
        }
        public void SetAccountSelectionMode(AccountSelectionMode mode)
        {
                selectionMode = mode;
                WriteIfNotNull(StringTable.zq(-1768219513), mode.ToString());
        }

        public int GetAddressIndex()
        {
                return addressIndex;
        }

        public void SetAddressIndex(int index)
        {
                addressIndex = index;
                WriteIfNotNull(StringTable.zq(-1768219461), index);
        }

        /// <summary>
        /// Returns null when the selection for the current mode is null or empty, and otherwise an
        /// array that may still be empty once the filter has run. For example, with addressIndex 1,
        /// an account whose Addresses holds one entry fails the bounds test because its Count of 1
        /// is not greater than 1.
        /// </summary>
        public IDeviceAccountSettings[] GetMatchingAccounts(bool activeOnly, bool requireAddress)
        {
                Predicate<IDeviceAccountSettings> matches = delegate (IDeviceAccountSettings account)
                  {
                          if (activeOnly && !account.IsActive)
                                  return false;
                          // An index that is negative or past the end of the account's address
                          // list is rejected.
                          if (addressIndex < 0 || account.Addresses.Count <= addressIndex)
                                  return false;

                          // This check runs whatever the flags are, and only ever sees an index
                          // that lies within the list.
                          return !string.IsNullOrEmpty(account.Addresses[addressIndex]);
                  };

                IAccessManager accessManager = Instance.Host.GetAccessManager();
                // In Manual mode only the stored accounts are filtered; no lookup goes through the
                // access manager.
                if (selectionMode == AccountSelectionMode.Manual) {
                        IDeviceAccountSettings[] selected = accounts.Values;
                        if (selected != null && selected.Length != 0) {
                                return selected.Where(i => matches(i)).ToArray();
                        }
                } else if (selectionMode == AccountSelectionMode.Tags) {
                        IAccountTag[] selectedTags = tags.Values;
                        if (selectedTags != null && selectedTags.Length != 0) {
                                // In Tags mode every device account known to the access manager is
                                // scanned. An account passes if any of its TagIds equals a
                                // selected tag's Id and the filter also accepts it; with tags 3
                                // and 5 selected, an account tagged {5, 9} passes.
                                return accessManager.Accounts.Get<IDeviceAccountSettings>().Where(i => selectedTags.Select(b => b.Id).Intersect(i.TagIds).Any() && matches(i)).ToArray();
                        }
                }
                return null;
        }
        public IDeviceAccountSettings[] GetDeviceAccounts()
        {
                return accounts.Values;
        }

        public void SetDeviceAccounts(IDeviceAccountSettings[] values)
        {
                accounts.Values = values;

                string key = StringTable.zq(-1768219584);
                string separator = StringTable.zq(-1768219560);
                // The value goes into the lazy array before the key is written, so
                // GetDeviceAccounts shows the new list even if WriteIfNotNull writes nothing.
                WriteIfNotNull(key, ArrayEx.Concat(separator, values?.Select(i => i.Id), true));
        }

        public IAccountTag[] GetTagAccounts()
        {
                return tags.Values;
        }

        public void SetTagAccounts(IAccountTag[] values)
        {
                // Cast throws InvalidCastException if any element is an IAccountTag that is not an
                // AccountTag, and it does so before the key is written.
                tags.Values = values?.Cast<AccountTag>().ToArray();

                string key = StringTable.zq(-1768219473);
                string separator = StringTable.zq(-1768219560);
                WriteIfNotNull(key, ArrayEx.Concat(separator, values?.Select(i => i.Id), true));
        }

        public int Id => id;

        public void SetId(int value)
        {
                id = value;
                WriteIfNotNull(StringTable.zq(-1768222713), value);
        }

        public int GetTargetId()
        {
                return targetId;
        }

        public void SetTargetId(int value)
        {
                targetId = value;
                WriteIfNotNull(StringTable.zq(-1768219534), value);
        }

        /// <summary>
        /// Linear scan of the provider's actions, comparing each template's GetUid with targetId;
        /// the first match wins and null is returned if none match.
        /// </summary>
        public ConfigurationTemplate FindTargetItem()
        {
                if (targetId >= 0) {
                        if (provider.GetContext().GetStore().GetActions() != null) {
                                foreach (ConfigurationTemplate template in provider.GetContext().GetStore().GetActions()) {
                                        if (template.GetUid() == targetId) {
                                                return template;
                                        }
                                }
                        }
                }
                return null;
        }

        /// <summary>
        /// Routes through SetTargetId, so clearing the target is stored and written as -1.
        /// </summary>
        public void SetTargetItem(ConfigurationTemplate template)
        {
                if (template == null) {
                        SetTargetId(-1);
                        return;
                }
                SetTargetId(template.GetUid());
        }

        public string GetLabel()
        {
                return label;
        }
        public void SetLabel(string value)
        {
                label = value;
                WriteIfNotNull(StringTable.zq(-1768219550), value);
        }

        public string GetComment()
        {
                return comment;
        }
        public void SetComment(string value)
        {
                comment = value;
                WriteIfNotNull(StringTable.zq(-1768219540), value);
        }

        #endregion
        /// <summary>
        /// Converts the old layout, in which SUBSCRIBER_COUNT named sections Account_0 to
        /// Account_N-1. With a count of 2, both sections' account ids are collected, both sections
        /// are removed, and the ids are joined into the device account key. A section that throws
        /// is logged and skipped, so its id is dropped while the rest go on. Resetting the count to
        /// 0 at the end stops the conversion from running again.
        /// </summary>
        protected override void PrepareConfiguration()
        {
                base.PrepareConfiguration();
                int count = ReadInteger("SUBSCRIBER_COUNT", 0);
                if (count != 0) {
                        List<int> accountIds = new List<int>(count);
                        for (int index = 0; index < count; index++) {
                                try {
                                        UserSettings settings = new UserSettings(GetSection("Account_" + index.ToString()));
                                        accountIds.Add(settings.GetAccountId());
                                        RemoveSection("Account_" + index.ToString());
                                } catch (Exception ex) {
                                        BosMonLog.WriteLine(LogSeverity.Error, StringTable.zq(-1768219242), StringTable.zq(-1768219605), StringTable.zq(-1768218685) + ex.Message);
                                }
                        }
                        Write(StringTable.zq(-1768219584), ArrayEx.Concat(StringTable.zq(-1768219560), accountIds, true));
                        Write("SUBSCRIBER_COUNT", 0);
                }
        }

        public override void ReadConfiguration()
        {
                base.ReadConfiguration();
                targetId = ReadInteger(StringTable.zq(-1768219534));
                addressIndex = ReadInteger(StringTable.zq(-1768219461));
                label = ReadString(StringTable.zq(-1768219550));
                comment = ReadString(StringTable.zq(-1768219540));
                enabled = ReadBoolean(StringTable.zq(-1768219624));
                // Each stored id list is split into integers; the accounts and tags are left to
                // the lazy arrays to resolve.
                accounts.Ids = ArrayEx.ExplodeInt(',', ReadString(StringTable.zq(-1768219584)));
                tags.Ids = ArrayEx.ExplodeInt(',', ReadString(StringTable.zq(-1768219473)));
                // The default string makes a missing value parse as Manual. Enum.TryParse also
                // accepts numeric text, so "1" yields Tags, and any text it rejects falls back to
                // Manual.
                if (!Enum.TryParse(ReadString(StringTable.zq(-1768219513), AccountSelectionMode.Manual.ToString()), true, out selectionMode)) {
                        selectionMode = AccountSelectionMode.Manual;
                }
        }

        /// <summary>
        /// Writes every field in one pass and adds provider.ActionId, which ReadConfiguration does
        /// not read back. The lists are written from the lazy arrays' Ids.
        /// </summary>
        public override void WriteConfiguration()
        {
                base.WriteConfiguration();
                Write(StringTable.zq(-1768219534), targetId);
                Write(StringTable.zq(-1768219550), label);
                Write(StringTable.zq(-1768219540), comment);
                Write(StringTable.zq(-1768218654), provider.ActionId);
                Write(StringTable.zq(-1768219624), enabled);
                Write(StringTable.zq(-1768219461), addressIndex);

                Write(StringTable.zq(-1768219513), selectionMode.ToString());

                Write(StringTable.zq(-1768219473), ArrayEx.Concat(StringTable.zq(-1768219560), tags.Ids));
                Write(StringTable.zq(-1768219584), ArrayEx.Concat(StringTable.zq(-1768219560), accounts.Ids));
        }


        /// <summary>
        /// Key and default pairs for boolean settings; only the enabled flag is declared, and it
        /// defaults to true.
        /// </summary>
        public override TKeyVal<bool>[] BoolVariables
        {
                get
                {
                        return new TKeyVal<bool>[]
                        {
                                new TKeyVal<bool>(StringTable.zq(-1768219624), true)
                        };
                }
        }

        /// <summary>
        /// Defaults for the target id, the address index and the action id, the last taken from the
        /// provider each time this is read.
        /// </summary>
        public override TKeyVal<int>[] IntVariables
        {
                get
                {
                        return new TKeyVal<int>[]
                        {
                                new TKeyVal<int>(StringTable.zq(-1768219534), 0),
                                new TKeyVal<int>(StringTable.zq(-1768219461), 0),
                                new TKeyVal<int>(StringTable.zq(-1768218654), provider.ActionId),
                        };
                }
        }

        /// <summary>
        /// No long-valued settings are declared, so null is returned rather than an empty array.
        /// </summary>
        public override TKeyVal<long>[] LongVariables
        {
                get
                {
                        return null;
                }
        }

        /// <summary>
        /// Both id lists default to empty strings, which leaves no accounts or tags selected.
        /// </summary>
        public override TKeyVal<string>[] StringVariables
        {
                get
                {
                        return new TKeyVal<string>[]
                        {
                                new TKeyVal<string>(StringTable.zq(-1768219550), "TELEGRAMS_IN"),
                                new TKeyVal<string>(StringTable.zq(-1768219540), "ALARMED"),
                                new TKeyVal<string>(StringTable.zq(-1768219513), AccountSelectionMode.Manual.ToString()),
                                new TKeyVal<string>(StringTable.zq(-1768219473), string.Empty),
                                new TKeyVal<string>(StringTable.zq(-1768219584), string.Empty)
                        };
                }
        }

        /// <summary>
        /// Rebuilt on every read, so it looks up the action store and the access manager each time.
        /// The target's display name is added only when FindTargetItem finds one. Only active
        /// accounts with a non-empty address at addressIndex are counted; with three of them, the
        /// text "3" goes between two fixed pieces, and otherwise a fixed no-recipients piece is
        /// appended.
        /// </summary>
        public string Name
        {
                get
                {
                        string name = StringTable.zq(-1768218643);
                        ConfigurationTemplate target = FindTargetItem();
                        IDeviceAccountSettings[] matching = GetMatchingAccounts(true, true);
                        if (target != null) {
                                name = name + StringTable.zq(-1768218746) + target.GetDisplayName();
                        }
                        if (matching != null && matching.Length != 0) {
                                name = name + StringTable.zq(-1768218702) + matching.Length.ToString() + StringTable.zq(-1768218693);
                        } else {
                                name += StringTable.zq(-1768218712);
                        }
                        return name;
                }
        }

        public string Description
        {
                get
                {
                        return StringTable.zq(-1768218788);
                }
        }

        public IActionProvider ActionProvider
        {
                get
                {
                        return provider;
                }
        }
        public bool Enabled
        {
                get
                {
                        return enabled;
                }
                set
                {
                        // Like the other setters, the field changes first and the write follows,
                        // so reads through Enabled see the new value at once.
                        enabled = value;
                        WriteIfNotNull(StringTable.zq(-1768219624), value);
                }
        }

        /// <summary>
        /// Each value goes through its setter, so the copy also writes its values wherever
        /// WriteIfNotNull sends them. The address index is copied as well.
        /// </summary>
        public object Clone()
        {
                // The one-argument constructor loads no storage, so the copy's fields hold only
                // the values set below.
                NotifyActionSettings copy = new NotifyActionSettings(provider);
                copy.Enabled = enabled;
                copy.SetId(id);
                copy.SetLabel(label);
                copy.SetTargetId(targetId);
                copy.SetComment(comment);
                copy.SetAddressIndex(addressIndex);
                copy.SetAccountSelectionMode(selectionMode);
                // The lists are copied from their resolved Values rather than their Ids, and
                // SetTagAccounts casts each tag to AccountTag on the way in.
                copy.SetDeviceAccounts(accounts.Values);
                copy.SetTagAccounts(tags.Values);
                return copy;
        }
}
