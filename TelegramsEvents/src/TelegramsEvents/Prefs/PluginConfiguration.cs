/*
 * Keeps the plugin's settings in a BosMon configuration storage: a mute flag, a popup time, e-mail
 * and speech sub-sections, and a variable list of AlarmSettings. Each alarm lives in its own
 * section named "item" plus its index, and the count is kept under "items". The constructor
 * registers this object as the template and reads the fixed values, while LoadAlarmSettings fills
 * the alarm list. Adding writes a new section and the new count. Removing deletes sections and
 * renumbers the remaining ones so their names stay contiguous from item0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BosMon.Prefs;
using BosMon.Exceptions;

namespace TelegramsEvents.Prefs
{
    class PluginConfiguration : IBosMonConfigurationTemplate
    {
        private const string CFG_ITEMS = "items";
        private const string CFG_ITEM = "item";
        private const string CFG_MUTE = "mute";
        private const string CFG_POPUP_TIME = "popupTime";
        private const string CFG_EMAIL_CONFIGURATION = "email";
        private const string CFG_SPEECH_CONFIGURATION = "speech";

        private TelegramsEventsHelper m_helper;
        private IBosMonConfigurationStorage m_configBackend;

        private PluginEMailConfiguration m_emailConfiguration;
        private PluginSpeechConfiguration m_speechConfiguration;

        /// <summary>
        /// Kept in the same order as the item sections, so list index i matches section "item"+i
        /// after each add and renumber; the list is also the lock object for every change to it.
        /// </summary>
        private List<AlarmSettings> m_alarmSettings = new List<AlarmSettings>();

        private bool m_mute;
        private int m_popupTime;

        public PluginConfiguration(TelegramsEventsHelper helper, IBosMonConfigurationStorage configBackend)
        {
            if (configBackend == null || helper == null)
                throw new BosMonArgumentNullException();

            m_helper = helper;
            // m_configBackend is set before ApplyTemplate because the Sections property of this
            // template reads it.
            m_configBackend = configBackend;
            m_configBackend.ApplyTemplate(this);
            ReadConfiguration();
        }

        public AlarmSettings[] AlarmSettings
        {
            get
            {
                lock (m_alarmSettings)
                {
                    // Returns a copy taken under the lock, so callers can iterate over it while
                    // items are added or removed.
                    return m_alarmSettings.ToArray();
                }
            }
        }

        public PluginEMailConfiguration EMailConfiguration
        {
            get
            {
                return m_emailConfiguration;
            }
        }

        public PluginSpeechConfiguration SpeechConfiguration
        {
            get
            {
                return m_speechConfiguration;
            }
        }

        public void AddAlarmSettings(AlarmSettings al)
        {
            // The section name comes from the current count: with 2 items the new one goes to
            // "item2", the same index it then gets in the list.
            IBosMonConfigurationStorage newConfig = m_configBackend.AddSection(CFG_ITEM + m_alarmSettings.Count.ToString());
            al.ConfigBackend = newConfig;

            lock (m_alarmSettings)
            {
                m_alarmSettings.Add(al);
                m_configBackend.Write(CFG_ITEMS, m_alarmSettings.Count);
            }
        }

        public AlarmSettings CreateAlarmSettings()
        {
            string newSectionName = CFG_ITEM + m_alarmSettings.Count.ToString();

            // A leftover section with the next free name is deleted first, so the new
            // AlarmSettings starts from an empty section.
            if(m_configBackend.SectionExists(newSectionName))
            {
                BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.WARNING, "TelegramsEvents", "CreateAlarmSettings", "Section "+ newSectionName + " already exists. deleting.");
                m_configBackend.RemoveSection(newSectionName);
            }

            IBosMonConfigurationStorage newConfig = m_configBackend.AddSection(newSectionName);
            AlarmSettings newAlarm = new AlarmSettings(m_helper, newConfig);

            lock (m_alarmSettings)
            {
                m_alarmSettings.Add(newAlarm);
                m_configBackend.Write(CFG_ITEMS, m_alarmSettings.Count);
            }

            return newAlarm;
        }


        /// <summary>
        /// Closes gaps in the section numbering after removals. It walks indices up to the stored
        /// "items" value, which still holds the old count, skips names with no section, and renames
        /// each remaining section to the next free number. With items=3 and item1 removed, item0
        /// stays, item2 becomes item1, and items is written as 2.
        /// </summary>
        private void RenumberAlarmSettings()
        {
            int newNumber = 0;
            int itemCount = m_configBackend.ReadInteger(CFG_ITEMS);

            for (int i = 0; i < itemCount; i++)
            {
                IBosMonConfigurationStorage section;

                if (!m_configBackend.TryGetSection(CFG_ITEM + i.ToString(), out section))
                    continue;

                if (newNumber != i) // rename if needed
                    section.Name = CFG_ITEM + newNumber.ToString();

                newNumber++;
            }

            m_configBackend.Write(CFG_ITEMS, newNumber);
        }

        public void RemoveAlarmSettings(AlarmSettings alarmSettings)
        {
            lock (m_alarmSettings)
            {
                // The item must be in this list; for any other, IndexOf gives -1 and RemoveAt
                // throws ArgumentOutOfRangeException.
                int pos = m_alarmSettings.IndexOf(alarmSettings);
                m_configBackend.RemoveSection(alarmSettings.ConfigBackend);
                m_alarmSettings.RemoveAt(pos);
                RenumberAlarmSettings();
            }
        }

        public void RemoveAlarmSettings(AlarmSettings[] alarmSettings)
        {
            if (alarmSettings == null)
                throw new ArgumentNullException();

            lock (m_alarmSettings)
            {
                foreach (AlarmSettings a in alarmSettings)
                {
                    int pos = m_alarmSettings.IndexOf(a);
                    m_configBackend.RemoveSection(a.ConfigBackend);
                    m_alarmSettings.RemoveAt(pos);
                }
                // Renumbering runs once after all removals, while the stored count still covers
                // every old index.
                RenumberAlarmSettings();
            }
        }


        public void LoadAlarmSettings()
        {
            int itemCount = m_configBackend.ReadInteger(CFG_ITEMS);
            int numLoaded = 0;

            lock (m_alarmSettings)
            {
                for (int i = 0; i < itemCount; i++)
                {
                    // Missing indices are skipped, so a gap in the numbering yields fewer items
                    // than the stored count.
                    if (!m_configBackend.SectionExists(CFG_ITEM + i.ToString()))
                        continue;

                    IBosMonConfigurationStorage currentItem = m_configBackend.GetSection(CFG_ITEM + i.ToString());
                    try
                    {
                        AlarmSettings al = new AlarmSettings(m_helper, currentItem);
                        m_alarmSettings.Add(al);
                        numLoaded++;
                    }
                    catch(Exception exc)
                    {
                        // A section whose AlarmSettings constructor throws is written to debug
                        // output and deleted from storage, so it is not loaded again.
                        System.Diagnostics.Debug.WriteLine("Exception: " + exc.ToString());
                        m_configBackend.RemoveSection(currentItem);
                    }
                }

                // Renumbering runs only when an index was missing or failed: with items=3 and
                // item1 absent, numLoaded is 2 and item2 is renamed item1.
                if (numLoaded != itemCount)
                    RenumberAlarmSettings();
            }
        }


        private void ReadConfiguration()
        {
            m_mute = m_configBackend.ReadBoolean(CFG_MUTE);

            // A stored popup time of zero or less falls back to 30, the same default that
            // IntVariables declares.
            if((m_popupTime = m_configBackend.ReadInteger(CFG_POPUP_TIME)) <= 0)
                m_popupTime = 30;

            // The e-mail and speech settings each wrap their own sub-section, both declared in
            // Sections.
            m_emailConfiguration = new PluginEMailConfiguration(m_configBackend.GetSection(CFG_EMAIL_CONFIGURATION));
            m_speechConfiguration = new PluginSpeechConfiguration(m_configBackend.GetSection(CFG_SPEECH_CONFIGURATION));
        }

        public bool Mute
        {
            get
            {
                return m_mute;
            }
            set
            {
                m_mute = value;
                // Setters write through to storage at once, so no separate save step is needed.
                m_configBackend.Write(CFG_MUTE, value);
            }
        }

        public int PopupTime
        {
            get
            {
                return m_popupTime;
            }
            set
            {
                m_popupTime = value;
                m_configBackend.Write(CFG_POPUP_TIME, value);
            }
        }

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                return new TKeyVal<bool>[]
                {
                    new TKeyVal<bool>(CFG_MUTE, false)
                };
            }
        }

        public TKeyVal<int>[] IntVariables
        {
            get
            {
                return new TKeyVal<int>[]
                {
                    new TKeyVal<int>(CFG_ITEMS, 0),
                    new TKeyVal<int>(CFG_POPUP_TIME, 30)
                };
            }
        }

        public TKeyVal<long>[] LongVariables
        {
            get
            {
                // This template declares no long or string variables and returns null, not an
                // empty array.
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

        public TKeyVal<bool>[] Sections
        {
            get
            {
                int index = 0;
                // A negative stored count is treated as zero, so the array size stays valid.
                int numFuncs = m_configBackend.ReadInteger(CFG_ITEMS, 0);
                if (numFuncs < 0)
                    numFuncs = 0;

                // The two fixed sections come first, then one per alarm item: with items=2 the
                // result is email, speech, item0, item1. The flag is true for the fixed sections
                // and false for the numbered ones.
                TKeyVal<bool>[] ret = new TKeyVal<bool>[numFuncs+2];
                ret[index++] = new TKeyVal<bool>(CFG_EMAIL_CONFIGURATION, true);
                ret[index++] = new TKeyVal<bool>(CFG_SPEECH_CONFIGURATION, true);

                for (int i = 0; i< numFuncs; i++) // dynamically created items
                {
                    ret[index + i] = new TKeyVal<bool>(CFG_ITEM + i.ToString(), false);
                }
                return ret;
            }
        }
    }
}
