/*
 * Loads plug-in settings from an IBosMonConfigurationStorage into typed fields, and each setter
 * writes its change straight back under one storage key. The constructor calls LoadSettings once.
 * That method first fills two empty code-list keys from the static filters in
 * StatusStorageCoordinator. It then hands this instance to ApplyTemplate as the list of keys and
 * defaults, and finally parses, range-checks and clamps the stored values. Because every setter
 * writes through at once, there is no separate save step. Array getters return the stored field
 * itself, not a copy.
 */
using System;
using System.Collections.Generic;

using BosMon.Exceptions;
using BosMon.Plugins;
using BosMon.Prefs;
using BosMon.Utils;

namespace FmsStatusStorage
{
    internal sealed partial class ConfigurationSettings : IBosMonConfigurationTemplate
    {
        /// <summary>
        /// Key/default pairs for the boolean settings, passed to storage.ApplyTemplate; each get
        /// builds a new array.
        /// </summary>
        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                return new TKeyVal<bool>[] {
                    new TKeyVal<bool>("ExecuteMainThread", true),
                    new TKeyVal<bool>("EnableCheckForMissingDataFirst", false),
                    new TKeyVal<bool>("EnableCheckForMissingDataAgain", false),
                    new TKeyVal<bool>("ExecuteOnce", false)
                };
            }
        }

        /// <summary>
        /// TimerInterval defaults to -1, which LoadSettings turns into reportEnabled false, and
        /// UpdateCorrectStateForEvents defaults to 2, which decodes to NewEventsOnly.
        /// </summary>
        public TKeyVal<int>[] IntVariables
        {
            get
            {
                return new TKeyVal<int>[] {
                    new TKeyVal<int>("DatabaseIndex", 0),
                    new TKeyVal<int>("TimeLag", 300),
                    new TKeyVal<int>("CheckForMissingDataAgain", 86400000),
                    new TKeyVal<int>( "CheckTime", 600000),
                    new TKeyVal<int>("TimerInterval", -1),
                    new TKeyVal<int>("UpdateCorrectStateForEvents", 2)
                };
            }
        }

        /// <summary>
        /// No long or section entries are supplied; this property and Sections return null.
        /// </summary>
        public TKeyVal<long>[] LongVariables
        {
            get { return null; }
        }

        /// <summary>
        /// DeviceTimeZone defaults to "0:0", which has no comma, so LoadSettings leaves both levels
        /// at their field default of 2 until a level setter writes the "primary,secondary" form.
        /// </summary>
        public TKeyVal<string>[] StringVariables
        {
            get
            {
                return new TKeyVal<string>[] {
                    new TKeyVal<string>("OutputTable", "t_fms_status"),
                    new TKeyVal<string>("FirstMissionOnlyFrom", string.Empty),
                    new TKeyVal<string>("FirstMissionOnlyTo", string.Empty),
                    new TKeyVal<string>("ExcludeAddressesList", string.Empty),
                    new TKeyVal<string>("ExcludeStatesList", string.Empty),
                    new TKeyVal<string>("DeviceTimeZone", "0:0"),
                    new TKeyVal<string>("SourceIdsToProcess", string.Empty)
                };
            }
        }

        public TKeyVal<bool>[] Sections
        {
            get { return null; }
        }

        private int databaseId;

        private string profileName;

        private IBosMonConfigurationStorage storage;

        private int pollInterval;

        private bool enabled;

        private bool sourceFilterEnabled;

        private int[] sourceIds;

        /// <summary>
        /// Primary and secondary codes start as empty arrays, and LoadSettings only replaces them
        /// with parsed arrays, so their getters never return null.
        /// </summary>
        private int[] primaryCodes = new int[0];

        private int[] secondaryCodes = new int[0];

        /// <summary>
        /// Ignored and muted codes become null when their stored list is empty, unlike primaryCodes
        /// and secondaryCodes.
        /// </summary>
        private int[] ignoredCodes;

        private int[] mutedCodes;

        /// <summary>
        /// Levels are in 0..15; they keep 2 when the stored pair fails to parse or is out of range.
        /// </summary>
        private int primaryLevel = 2;

        private int secondaryLevel = 2;

        private bool syncOnLoad;

        private int refreshInterval;

        private int minRefreshInterval;

        private bool reportEnabled;

        /// <summary>
        /// Loaded from the TimerInterval key; a value of zero or less also switches reportEnabled
        /// off during loading.
        /// </summary>
        private int activeStatus = -1;

        private NotificationMode notificationMode = NotificationMode.NewEventsOnly;

        /// <summary>
        /// Throws on null storage; LoadSettings then runs at once, so a constructed instance
        /// already reflects what storage holds.
        /// </summary>
        public ConfigurationSettings(IBosMonConfigurationStorage configurationStorage)
        {
            if (configurationStorage == null)
            {
                throw new ArgumentNullException();
            }

            storage = configurationStorage;

            LoadSettings();
        }

        public int GetActiveStatus()
        {
            return activeStatus;
        }

        /// <summary>
        /// Stores the value under TimerInterval, the key LoadSettings reads activeStatus from;
        /// there is no range check, but zero or less turns reportEnabled off on the next load.
        /// </summary>
        public void SetActiveStatus(int value)
        {
            activeStatus = value;
            storage.Write("TimerInterval", value);
        }

        public bool IsReportEnabled()
        {
            return reportEnabled;
        }

        public void SetReportEnabled(bool value)
        {
            reportEnabled = value;
            storage.Write("ExecuteOnce", value);
        }

        public NotificationMode GetNotificationMode()
        {
            return notificationMode;
        }

        public void SetNotificationMode(NotificationMode value)
        {
            notificationMode = value;
            // Written as the enum's integer; LoadSettings decodes bit 2 as NewEventsOnly and bit 1
            // as MissedEventsOnly, so the value reads back the same only if the enum's numbers
            // match those bits.
            storage.Write("UpdateCorrectStateForEvents", (int)value);
        }

        public bool IsSyncOnLoad()
        {
            return syncOnLoad;
        }

        /// <summary>
        /// Persisted under EnableCheckForMissingDataAgain; on load it is forced false when the
        /// stored refresh interval is zero or less.
        /// </summary>
        public void SetSyncOnLoad(bool value)
        {
            syncOnLoad = value;
            storage.Write("EnableCheckForMissingDataAgain", value);
        }

        public int GetRefreshInterval()
        {
            return refreshInterval;
        }

        public void SetRefreshInterval(int value)
        {
            // Zero or negative throws, then anything under 60000 is raised to it: 30000 is stored
            // as 60000, and 90000 stays 90000.
            if (value <= 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            if (value < 60000)
            {
                value = 60000;
            }

            refreshInterval = value;
            storage.Write("CheckForMissingDataAgain", value);
        }

        /// <summary>
        /// Comes only from the CheckTime key with a floor of 600000; there is no setter.
        /// </summary>
        public int GetMinRefreshInterval()
        {
            return minRefreshInterval;
        }

        public int GetPrimaryLevel()
        {
            return primaryLevel;
        }

        /// <summary>
        /// Accepts 0..15 only, the same range LoadSettings checks.
        /// </summary>
        public void SetPrimaryLevel(int value)
        {
            if (value < 0 || value > 15)
            {
                throw new BosMonArgumentException();
            }

            primaryLevel = value;
            // Both levels share one key as "primary,secondary": primary 3 and secondary 2 store
            // "3,2", which LoadSettings splits back into the two fields.
            storage.Write("DeviceTimeZone", primaryLevel.ToString() + "," + secondaryLevel.ToString());
        }

        public int GetSecondaryLevel()
        {
            return secondaryLevel;
        }

        public void SetSecondaryLevel(int value)
        {
            if (value < 0 || value > 15)
            {
                throw new BosMonArgumentException();
            }

            secondaryLevel = value;
            storage.Write("DeviceTimeZone", primaryLevel.ToString() + "," + secondaryLevel.ToString());
        }

        /// <summary>
        /// Returns the field itself, so changing the returned array changes this instance's codes
        /// without writing to storage.
        /// </summary>
        public int[] GetPrimaryCodes()
        {
            return primaryCodes;
        }

        public int[] GetSecondaryCodes()
        {
            return secondaryCodes;
        }

        public int[] GetIgnoredCodes()
        {
            return ignoredCodes;
        }

        public void SetIgnoredCodes(int[] value)
        {
            ignoredCodes = value;
            // The written value is read back by LoadSettings as a comma-separated list, where
            // duplicates and values outside 0..15 are dropped.
            storage.Write("ExcludeAddressesList", ArrayEx.Concat(",", value));
        }

        public int[] GetMutedCodes()
        {
            return mutedCodes;
        }

        public void SetMutedCodes(int[] value)
        {
            mutedCodes = value;
            storage.Write("ExcludeStatesList", ArrayEx.Concat(",", value));
        }

        public bool IsSourceFilterEnabled()
        {
            return sourceFilterEnabled;
        }

        public void SetSourceFilterEnabled(bool value)
        {
            sourceFilterEnabled = value;
            storage.Write("EnableCheckForMissingDataFirst", value);
        }

        public int[] GetSourceIds()
        {
            return sourceIds;
        }

        public void SetSourceIds(int[] value)
        {
            // Sorts the caller's array in place before keeping it.
            // StatusStorageCoordinator.OnTelegram looks ids up with Array.BinarySearch, which
            // needs ascending order.
            if (value != null)
            {
                System.Array.Sort(value);
            }

            sourceIds = value;
            storage.Write("SourceIdsToProcess", ArrayEx.Concat(",", value));
        }

        public string GetProfileName()
        {
            return profileName;
        }

        public void SetProfileName(string value)
        {
            profileName = value;
            // The profile name is stored under the OutputTable key, whose template default is
            // "t_fms_status".
            storage.Write("OutputTable", value);
        }

        public int GetDatabaseId()
        {
            return databaseId;
        }

        public void SetDatabaseId(int value)
        {
            databaseId = value;
            storage.Write("DatabaseIndex", value);
        }

        public bool IsEnabled()
        {
            return enabled;
        }

        public void SetEnabled(bool value)
        {
            enabled = value;
            storage.Write("ExecuteMainThread", value);
        }

        public int GetPollInterval()
        {
            return pollInterval;
        }

        public void SetPollInterval(int value)
        {
            // Negative values throw here, while LoadSettings clamps a negative stored TimeLag to 0
            // instead.
            if (value < 0)
            {
                throw new BosMonArgumentException();
            }

            pollInterval = value;
            storage.Write("TimeLag", value);
        }

        /// <summary>
        /// Order matters. The empty code-list keys are seeded before they are read, and
        /// ApplyTemplate runs before the single-argument reads below, which supply no defaults of
        /// their own.
        /// </summary>
        private void LoadSettings()
        {

            // An empty FirstMissionOnlyFrom is filled from the coordinator's static primary
            // filter: true at indexes 3 and 7 writes "3,7". While that filter is all false, the
            // joined string is empty again.
            if (storage.ReadString("FirstMissionOnlyFrom", string.Empty) == string.Empty)
            {

                List<string> primaryCodeList = new List<string>();

                for (int i = 0; i < StatusStorageCoordinator.GetPrimaryCodeFilter().Length; i++)
                {

                    if (StatusStorageCoordinator.GetPrimaryCodeFilter()[i])
                    {
                        primaryCodeList.Add(i.ToString());
                    }
                }

                storage.Write("FirstMissionOnlyFrom", string.Join(",", primaryCodeList.ToArray()));
            }

            // Same seeding for FirstMissionOnlyTo, taken from the secondary filter.
            if (storage.ReadString("FirstMissionOnlyTo", string.Empty) == string.Empty)
            {

                List<string> secondaryCodeList = new List<string>();

                for (int i = 0; i < StatusStorageCoordinator.GetSecondaryCodeFilter().Length; i++)
                {

                    if (StatusStorageCoordinator.GetSecondaryCodeFilter()[i])
                    {
                        secondaryCodeList.Add(i.ToString());
                    }
                }

                storage.Write("FirstMissionOnlyTo", string.Join(",", secondaryCodeList.ToArray()));
            }

            storage.ApplyTemplate(this);

            sourceFilterEnabled = storage.ReadBoolean("EnableCheckForMissingDataFirst");
            profileName = storage.ReadString("OutputTable");
            databaseId = storage.ReadInteger("DatabaseIndex");
            pollInterval = storage.ReadInteger("TimeLag");


            string primaryCodesList = storage.ReadString("FirstMissionOnlyFrom");

            // Each entry must parse as an int in 0..15 and is kept once, in first-seen order:
            // "3,x,3,20,7" gives [3,7]. An empty string leaves the initial empty array.
            if (primaryCodesList.Length > 0)
            {

                List<int> primaryCodeValues = new List<int>();

                foreach (string value in primaryCodesList.Split(new char[] { ',' }))
                {

                    if (int.TryParse(value, out int code) && code >= 0 && code <= 15)
                    {

                        if (!primaryCodeValues.Contains(code))
                        {
                            primaryCodeValues.Add(code);
                        }
                    }
                }

                primaryCodes = primaryCodeValues.ToArray();
            }

            string secondaryCodesList = storage.ReadString("FirstMissionOnlyTo");

            if (secondaryCodesList.Length > 0)
            {

                List<int> secondaryCodeValues = new List<int>();

                foreach (string value in secondaryCodesList.Split(new char[] { ',' }))
                {

                    if (int.TryParse(value, out int code) && code >= 0 && code <= 15)
                    {

                        if (!secondaryCodeValues.Contains(code))
                        {
                            secondaryCodeValues.Add(code);
                        }
                    }
                }

                secondaryCodes = secondaryCodeValues.ToArray();
            }

            // Source ids get no range or duplicate check. An empty string splits into one empty
            // entry that fails to parse, giving an empty array, and sorting keeps the result ready
            // for binary search.
            string[] sourceIdValues = storage.ReadString("SourceIdsToProcess").Split(new char[] { ',' });

            List<int> sourceIdList = new List<int>();

            foreach (string value in sourceIdValues)
            {

                if (int.TryParse(value, out int sourceId))
                {
                    sourceIdList.Add(sourceId);
                }
            }

            sourceIds = sourceIdList.ToArray();
            System.Array.Sort(sourceIds);

            // The split yields at most two parts, so "3,2,9" gives "3" and "2,9", and the second
            // part then fails to parse. On any failure both levels keep their current values.
            String[] levelRange = storage.ReadString("DeviceTimeZone").Split(new char[] { ',' }, 2);

            int tmpPrimaryLevel;
            int tmpSecondaryLevel;

            if (levelRange != null && levelRange.Length == 2
                && int.TryParse(levelRange[0], out tmpPrimaryLevel) && int.TryParse(levelRange[1], out tmpSecondaryLevel)
                && tmpPrimaryLevel >= 0 && tmpPrimaryLevel <= 15
                && tmpSecondaryLevel >= 0 && tmpSecondaryLevel <= 15)
            {
                primaryLevel = tmpPrimaryLevel;
                secondaryLevel = tmpSecondaryLevel;
            }

            syncOnLoad = storage.ReadBoolean("EnableCheckForMissingDataAgain");

            // A stored interval of zero or less disables syncOnLoad and leaves refreshInterval at
            // 0. A positive value is taken as is, without the 60000 floor that SetRefreshInterval
            // applies.
            int tmpRefreshInterval = storage.ReadInteger("CheckForMissingDataAgain");

            if (tmpRefreshInterval <= 0)
            {
                syncOnLoad = false;
            }
            else
            {
                refreshInterval = tmpRefreshInterval;
            }

            int tmpMinRefreshInterval = storage.ReadInteger("CheckTime");

            // Values up to 600000 become 600000, so minRefreshInterval is never below 600000.
            if (tmpMinRefreshInterval <= 600000)
            {
                tmpMinRefreshInterval = 600000;
            }

            minRefreshInterval = tmpMinRefreshInterval;

            string ignoredCodesList = storage.ReadString("ExcludeAddressesList");

            // Parsed like the primary codes, but an empty stored list yields null.
            if (ignoredCodesList.Length > 0)
            {

                List<int> ignoredCodeValues = new List<int>();

                foreach (string value in ignoredCodesList.Split(new char[] { ',' }))
                {

                    if (int.TryParse(value, out int code) && code >= 0 && code <= 15)
                    {

                        if (!ignoredCodeValues.Contains(code))
                        {
                            ignoredCodeValues.Add(code);
                        }
                    }
                }

                ignoredCodes = ignoredCodeValues.ToArray();
            }
            else
            {
                ignoredCodes = null;
            }

            string mutedCodesList = storage.ReadString("ExcludeStatesList");

            // Same parsing and null-on-empty rule as the ignored codes.
            if (mutedCodesList.Length > 0)
            {

                List<int> mutedCodeValues = new List<int>();

                foreach (string value in mutedCodesList.Split(new char[] { ',' }))
                {

                    if (int.TryParse(value, out int code) && code >= 0 && code <= 15)
                    {

                        if (!mutedCodeValues.Contains(code))
                        {
                            mutedCodeValues.Add(code);
                        }
                    }
                }

                mutedCodes = mutedCodeValues.ToArray();
            }
            else
            {
                mutedCodes = null;
            }

            int updateCorrectStateForEvents = storage.ReadInteger("UpdateCorrectStateForEvents");

            // Bit 2 of the stored value maps to NewEventsOnly and bit 1 to MissedEventsOnly. So 3
            // sets both, 1 sets only MissedEventsOnly, and 0 or 4 sets neither, which falls back
            // to NewEventsOnly below.
            notificationMode = 0;

            if ((updateCorrectStateForEvents & 2) > 0)
            {
                notificationMode |= NotificationMode.NewEventsOnly;
            }

            if ((updateCorrectStateForEvents & 1) > 0)
            {
                notificationMode |= NotificationMode.MissedEventsOnly;
            }


            if (notificationMode == 0)
            {
                notificationMode = NotificationMode.NewEventsOnly;
            }

            reportEnabled = storage.ReadBoolean("ExecuteOnce");

            // reportEnabled survives only when TimerInterval is positive; the default of -1 turns
            // it off.
            activeStatus = storage.ReadInteger("TimerInterval");

            if (activeStatus <= 0)
            {
                reportEnabled = false;
            }

            // A negative TimeLag is clamped to 0 here, after all other settings are read.
            if (pollInterval < 0)
            {
                pollInterval = 0;
            }
        }
    }
}
