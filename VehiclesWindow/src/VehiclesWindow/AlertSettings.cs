/*
 * Holds one alert's settings and mirrors each change into a configuration storage when one is
 * attached. The settings are a label, mode, level, enabled and active flags, account tags, a list
 * of string entries and two telegram filter lists. Scalar setters change one field and write that
 * key alone, while SetStorage and edits to the entry list write everything through SaveValues;
 * LoadValues reads it all back. Account tags are stored as ids and turned into tag objects only
 * when first asked for, through the host's access manager. The Variables and Sections properties
 * add this class's keys and defaults to those of the base class.
 */
using BosMon;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;
using System;
using System.Collections.Generic;
using System.Text;

namespace VehiclesWindow
{
    sealed partial class AlertSettings : VersionedSettings
    {
        /// <summary>
        /// Both flags start true, matching the true defaults listed in BoolVariables.
        /// </summary>
        private bool enabled = true;

        private AlertSettings.AlertMode mode;

        /// <summary>
        /// Cache of resolved tags; null means it is rebuilt from accountTagIds on the next
        /// GetAccountTags call.
        /// </summary>
        private IAccountTag[] accountTags;

        /// <summary>
        /// Edits to this list are saved through OnEntriesModified, and it is persisted as one
        /// comma-joined string.
        /// </summary>
        private ObservableList<string> entries = new ObservableList<string>();

        /// <summary>
        /// Stored form of the account tags; this, not accountTags, is what storage, Clone and
        /// CopyFrom carry.
        /// </summary>
        private int[] accountTagIds;

        private string label = string.Empty;

        private TelegramFilter.Filter.FilterList primaryFilters = new TelegramFilter.Filter.FilterList();

        private TelegramFilter.Filter.FilterList secondaryFilters = new TelegramFilter.Filter.FilterList();

        private bool isActive = true;

        private OrderMode level;

        /// <summary>
        /// Both constructors subscribe to entry changes, so editing the list returned by GetEntries
        /// saves the settings.
        /// </summary>
        public AlertSettings()
        {
            entries.OnModified += new NotifyListChangedEventHandler<string>(OnEntriesModified);
        }

        public AlertSettings(IBosMonConfigurationStorage storage)
            : base(storage)
        {
            entries.OnModified += new NotifyListChangedEventHandler<string>(OnEntriesModified);
        }

        public IList<string> GetEntries()
        {
            return entries;
        }

        public override IBosMonConfigurationStorage GetStorage()
        {
            return base.GetStorage();
        }

        /// <summary>
        /// Attaching storage points both filter lists at their own sections and then writes all
        /// current values into it, so the in-memory state replaces what the storage held. Detaching
        /// also clears the filter lists' storage.
        /// </summary>
        public override void SetStorage(IBosMonConfigurationStorage storage)
        {
            base.SetStorage(storage);
            if (storage != null)
            {
                primaryFilters.Storage = GetStorage().GetSection(ResourceStrings.pe(-1305854088));
                secondaryFilters.Storage = GetStorage().GetSection(ResourceStrings.pe(-1305854123));
                SaveValues();
            }
            else
            {
                secondaryFilters.Storage = null;
                primaryFilters.Storage = null;
            }
        }

        public string GetLabel()
        {
            return label;
        }

        /// <summary>
        /// Null is rejected; unlike the other setters, the value is written even when it is
        /// unchanged.
        /// </summary>
        public void SetLabel(string value)
        {
            if (value == null)
            {
                throw new BosMonArgumentNullException();
            }
            label = value;
            BosMonConfigurationTools.WriteIfNotNull(GetStorage(), ResourceStrings.pe(-1305854169), value);
        }

        public OrderMode GetLevel()
        {
            return level;
        }

        /// <summary>
        /// Writes the key only when the value actually changes; the mode, enabled and isActive
        /// setters follow the same pattern.
        /// </summary>
        public void SetLevel(OrderMode value)
        {
            if (level != value)
            {
                level = value;
                BosMonConfigurationTools.WriteIfNotNull(GetStorage(), ResourceStrings.pe(-1305854165), (int)value);
            }
        }

        public AlertMode GetMode()
        {
            return mode;
        }

        public void SetMode(AlertMode value)
        {
            if (mode != value)
            {
                mode = value;
                BosMonConfigurationTools.WriteIfNotNull(GetStorage(), ResourceStrings.pe(-1305854204), (int)value);
            }
        }

        public bool GetEnabled()
        {
            return enabled;
        }

        public void SetEnabled(bool value)
        {
            if (enabled != value)
            {
                enabled = value;
                BosMonConfigurationTools.WriteIfNotNull(GetStorage(), ResourceStrings.pe(-1305854198), value);
            }
        }

        public bool GetIsActive()
        {
            return isActive;
        }

        public void SetIsActive(bool value)
        {
            if (isActive != value)
            {
                isActive = value;
                BosMonConfigurationTools.WriteIfNotNull(GetStorage(), ResourceStrings.pe(-1305854240), value);
            }
        }

        public TelegramFilter.Filter.FilterList GetPrimaryFilters()
        {
            return primaryFilters;
        }

        public TelegramFilter.Filter.FilterList GetSecondaryFilters()
        {
            return secondaryFilters;
        }

        /// <summary>
        /// Resolves tag objects from accountTagIds on first use and caches them until CopyFrom
        /// clears the cache.
        /// </summary>
        public IAccountTag[] GetAccountTags()
        {
            if (accountTags == null)
            {
                accountTags = BosMon.Instance.Host.GetAccessManager().AccountTags.Get((IEnumerable<int>)accountTagIds);
            }
            return accountTags;
        }

        /// <summary>
        /// Stores the tags and derives their ids at once, so both forms stay consistent; nothing is
        /// written to storage here.
        /// </summary>
        public void SetAccountTags(IAccountTag[] value)
        {
            accountTags = value;
            accountTagIds = BosMon.Instance.Host.GetAccessManager().AccountTags.GetIds((IEnumerable<IAccountTag>)accountTags);
        }

        /// <summary>
        /// The copy is built with no storage attached. Scalar values and entries are copied, while
        /// the accountTagIds array is shared by reference rather than duplicated.
        /// </summary>
        public override object Clone()
        {
            AlertSettings copy = new AlertSettings();
            copy.SetLabel(label);
            copy.SetMode(mode);
            copy.SetLevel(level);
            copy.SetEnabled(enabled);
            copy.SetIsActive(isActive);
            copy.accountTagIds = accountTagIds;
            foreach (string item in GetEntries())
            {
                copy.GetEntries().Add(item);
            }
            return copy;
        }

        /// <summary>
        /// Filter lists are taken from other by reference, so both objects then hold the same
        /// lists. Clearing accountTags forces the tags to be resolved again from the copied ids.
        /// Each Clear and Add fires OnEntriesModified, which saves the whole object whenever
        /// storage is attached.
        /// </summary>
        public void CopyFrom(AlertSettings other)
        {
            base.CopyFrom(other);
            label = other.GetLabel();
            mode = other.GetMode();
            secondaryFilters = other.GetSecondaryFilters();
            enabled = other.enabled;
            primaryFilters = other.GetPrimaryFilters();
            isActive = other.GetIsActive();
            level = other.GetLevel();
            accountTagIds = other.accountTagIds;
            accountTags = null;
            entries.Clear();
            foreach (string item in other.GetEntries())
            {
                entries.Add(item);
            }
        }

        public override int GetFormatVersion()
        {
            return 2;
        }

        /// <summary>
        /// Does nothing without storage. Entries come from one comma-separated string split with
        /// empty pieces removed, so "a,,b" yields a and b. Mode and level are read as enums with 0
        /// passed as the default.
        /// </summary>
        protected override void LoadValues()
        {
            IBosMonConfigurationStorage storage = GetStorage();
            if (storage != null)
            {
                base.LoadValues();
                label = storage.ReadString(ResourceStrings.pe(-1305854169));
                enabled = storage.ReadBoolean(ResourceStrings.pe(-1305854198));
                isActive = storage.ReadBoolean(ResourceStrings.pe(-1305854240));
                accountTagIds = ArrayEx.ExplodeInt(',', storage.ReadString(ResourceStrings.pe(-1305854216)));
                string text = storage.ReadString(ResourceStrings.pe(-1305854261));
                // New filter lists bound to their sections replace the ones held before.
                primaryFilters = new TelegramFilter.Filter.FilterList(storage.GetSection(ResourceStrings.pe(-1305854088)));
                secondaryFilters = new TelegramFilter.Filter.FilterList(storage.GetSection(ResourceStrings.pe(-1305854123)));
                string[] array = text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in array)
                {
                    entries.Add(item);
                }
                mode = storage.ReadEnum<AlertMode>(ResourceStrings.pe(-1305854204), 0);
                level = storage.ReadEnum<OrderMode>(ResourceStrings.pe(-1305854165), 0);
            }
        }

        protected override void SaveValues()
        {
            if (GetStorage() != null)
            {
                base.SaveValues();
                GetStorage().Write(ResourceStrings.pe(-1305854169), label);
                GetStorage().Write(ResourceStrings.pe(-1305854204), (int)mode);
                GetStorage().Write(ResourceStrings.pe(-1305854165), (int)level);
                GetStorage().Write(ResourceStrings.pe(-1305854198), enabled);
                GetStorage().Write(ResourceStrings.pe(-1305854240), isActive);
                // The ids are written as one delimited string, which LoadValues splits back with
                // ArrayEx.ExplodeInt.
                GetStorage().Write(ResourceStrings.pe(-1305854216), ArrayEx.Concat<int>(ResourceStrings.pe(-1305854248), accountTagIds));
                // Entries are joined with commas, e.g. ["a", "b"] gives "a,b"; an entry containing
                // a comma would come back as separate entries.
                StringBuilder builder = new StringBuilder();
                foreach (string entry in entries)
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }
                    builder.Append(entry);
                }
                GetStorage().Write(ResourceStrings.pe(-1305854261), builder.ToString());
            }
        }

        /// <summary>
        /// Saves for list actions whose numeric value is 0 through 3 or 5. The uint cast also puts
        /// negative values above 3, so 4 and any other value leave storage untouched.
        /// </summary>
        private void OnEntriesModified(object sender, NotifyListChangedEventArgs<string> e)
        {
            NotifyListChangedAction action = e.Action;
            if ((uint)action <= 3u || action == (NotifyListChangedAction)5)
            {
                SaveValues();
            }
        }

        /// <summary>
        /// Each of these properties appends this class's keys and defaults to the base list. Both
        /// flags default to true, mode and level to 0, the label to a resource string, and entries
        /// and tag ids to empty; Sections adds the two filter sections.
        /// </summary>
        public override TKeyVal<bool>[] BoolVariables => ArrayEx.Merge<TKeyVal<bool>>(base.BoolVariables, new TKeyVal<bool>[2]
        {
            new TKeyVal<bool>(ResourceStrings.pe(-1305854198), true),
            new TKeyVal<bool>(ResourceStrings.pe(-1305854240), true)
        });

        public override TKeyVal<int>[] IntVariables => ArrayEx.Merge<TKeyVal<int>>(base.IntVariables, new TKeyVal<int>[2]
        {
            new TKeyVal<int>(ResourceStrings.pe(-1305854204), 0),
            new TKeyVal<int>(ResourceStrings.pe(-1305854165), 0)
        });

        public override TKeyVal<long>[] LongVariables => base.LongVariables;

        public override TKeyVal<string>[] StringVariables => ArrayEx.Merge<TKeyVal<string>>(base.StringVariables, new TKeyVal<string>[3]
        {
            new TKeyVal<string>(ResourceStrings.pe(-1305854169), ResourceStrings.pe(-1305854304)),
            new TKeyVal<string>(ResourceStrings.pe(-1305854261), string.Empty),
            new TKeyVal<string>(ResourceStrings.pe(-1305854216), string.Empty)
        });

        public override TKeyVal<bool>[] Sections => ArrayEx.Merge<TKeyVal<bool>>(base.Sections, new TKeyVal<bool>[2]
        {
            new TKeyVal<bool>(ResourceStrings.pe(-1305854088), true),
            new TKeyVal<bool>(ResourceStrings.pe(-1305854123), true)
        });
    }
}
