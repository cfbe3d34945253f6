/*
 * Holds one alarm's settings and mirrors every change into a hierarchical configuration storage.
 * The public constructor reads the scalar values, three filter lists and the numbered action and
 * event sections, resolving each section to a provider through the helper. Afterwards, property
 * setters write single keys back, and any change to the Actions or AdditionalEvents list rewrites
 * all of that list's numbered sections. The template members supply key defaults and the expected
 * section layout, with the action and event entries sized from the stored counts. Clone and the
 * copy constructor produce copies without storage, which can be edited and later attached by
 * assigning ConfigBackend.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelegramsEvents.EventSources;
using TelegramsEvents.Actions;
using TelegramsEvents.Log;
using BosMon.Utils;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Collections;
using BosMon.Prefs;
using TelegramFilter.Filter;
using BosMon;
using TimeFilter.Filter;


namespace TelegramsEvents.Prefs
{
    /// <summary>
    /// Serves as its own configuration template: the BoolVariables, IntVariables, StringVariables,
    /// LongVariables and Sections members below describe the keys and sections of the storage it is
    /// bound to.
    /// </summary>
    class AlarmSettings : IBosMonConfigurationTemplate, ICloneable, IAlarmSettings
    {

        #region Template Constants

        /// <summary>
        /// Names of the three sub-sections that back FilterItems, RestrictTimesFilterItems and
        /// AlarmTimesFilterItems.
        /// </summary>
        private const string CFG_SECTION_FILTERS = "filters";
        private const string CFG_SECTION_RESTRICT_TIMES = "restrictTimes";
        private const string CFG_SECTION_ALARM_TIMES = "alarmTimes";
        private const string CFG_DESCRIPTION = "description";
        private const string CFG_ENABLED = "enabled";
        private const string CFG_BLINDTIME = "blindTime";
        private const string CFG_NUM_ACTIONS = "numActions";
        /// <summary>
        /// Also used as a name prefix: storage code removes every section whose name starts with
        /// "action", and numbered sections "action0", "action1", ... are created from it.
        /// </summary>
        private const string CFG_ACTION = "action";
        /// <summary>
        /// Prefix of the numbered event sections, handled the same way as CFG_ACTION.
        /// </summary>
        private const string CFG_ADDITIONAL_EVENT = "event";
        private const string CFG_NUM_ADDITIONAL_EVENTS = "numEvents";
        /// <summary>
        /// Key inside each event section holding the provider id; it is passed to
        /// TryGetEventSourceProvider.
        /// </summary>
        private const string CFG_ADDITIONAL_EVENT_ID = "sourceId";
        /// <summary>
        /// Key inside each action section holding the provider id; it is passed to
        /// TryGetActionProvider.
        /// </summary>
        private const string CFG_ACTION_ID = "actionId";
        private const string CFG_ENABLE_TIMES = "enableTimes";
        private const string CFG_ENABLE_LIMITCHANNELS = "enableLimitChannels";
        private const string CFG_CHANNELS = "channels";
        private const string CFG_TELEGRAMWINDOW_IDS = "telegramWindowsIds";
        private const string CFG_ENABLE_RANGEALARM_SET = "raSetEnabled";
        private const string CFG_ENABLE_RANGEALARM_RESET = "raResetEnabled";

        #endregion

        #region Private Members

        /// <summary>
        /// Null for objects made by Clone or the copy constructor; the storage methods then skip
        /// all writes.
        /// </summary>
        private IBosMonConfigurationStorage m_configBackend = null;
        /// <summary>
        /// Set only by ReadConfiguration or Copy, so it stays null on an object that neither has
        /// filled.
        /// </summary>
        private FilterList m_filterList = null;
        private ITimeFilterList m_restrictTimesFilterList = null;
        private ITimeFilterList m_alarmTimesFilterList = null;
        /// <summary>
        /// Stored as a comma-joined string under CFG_CHANNELS and parsed back with IdsToList.
        /// </summary>
        private int[] m_channelList = null;
        private int[] m_telegramWindowIds = null;




        private TelegramsEventsHelper m_helper = null;
        private string m_description = null;
        /// <summary>
        /// Identifies the object within the current run; it is never written to storage.
        /// </summary>
        private int m_id;
        /// <summary>
        /// Each structural change to this list triggers OnActionsModified, which renumbers and
        /// rewrites the action sections.
        /// </summary>
        private LockedObservableList<IActionSettings> m_actions = new LockedObservableList<IActionSettings>();
        private LockedObservableList<IEventSourceSettings> m_additionalEvents = new LockedObservableList<IEventSourceSettings>();
        private bool m_enabled = true;
        private bool m_restrictTimes = false;
        private bool m_enableLimitChannels = false;
        private bool m_enableRaSet = false;
        private bool m_enableRaReset = false;
        /// <summary>
        /// The BlindTime setter rejects negative values; the template default is 0.
        /// </summary>
        private int m_blindTime = 0;

        #endregion

        #region Singleton

        /// <summary>
        /// Privater Konstruktor, verhindert unkontrolliges Instanzieren
        /// </summary>
        private AlarmSettings()
        {
            // Only Clone uses this constructor, and Copy overwrites the fresh id with the source's
            // id, so a clone reports the same Id as its original.
            m_configBackend = null;
            m_id = Misc.CreateUID();
            // Subscribed before Copy adds the cloned items; the resulting StoreActionList calls
            // return at once because the backend is null.
            m_actions.OnModified += new NotifyListChangedEventHandler<IActionSettings>(OnActionsModified);
            m_additionalEvents.OnModified += new NotifyListChangedEventHandler<IEventSourceSettings>(OnAdditionalEventsModified);
        }

        /// <summary>
        /// Konstruktor für eine Instanz mit einem Konfigurationsbackend, erstellt eine neue hinter der angegebenen Konfigurationsstelle.
        /// </summary>
        /// <param name="helper">Verwendeter TelegramsEventsHelper</param>
        /// <param name="configBackend">Speicherort für die Konfiguration</param>
        public AlarmSettings(TelegramsEventsHelper helper, IBosMonConfigurationStorage configBackend)
        {
            // Both arguments are required because ReadConfiguration dereferences the backend and
            // ReadActions uses the helper.
            if (configBackend == null || helper == null)
                throw new BosMonArgumentNullException();
            m_helper = helper;
            // Assigned before the template is applied, because Sections, one of this object's
            // template members, reads the stored counts through m_configBackend.
            m_configBackend = configBackend;

            // A section named "times" is renamed to CFG_SECTION_RESTRICT_TIMES, so
            // ReadConfiguration finds its content under the current name.
            if (m_configBackend.SectionExists("times"))
            {
                IBosMonConfigurationStorage timesStorage = m_configBackend.GetSection("times");
                timesStorage.Name = CFG_SECTION_RESTRICT_TIMES;
            }

            //Nur wenn noch nicht vorhanden
            m_configBackend.ApplyTemplate(this);

            // Runs after the template has been applied and before the list handlers are attached,
            // so the Add calls made while loading do not trigger a rewrite of the sections for
            // every item.
            ReadConfiguration();
            // The id is created fresh and is independent of anything read from storage.
            m_id = Misc.CreateUID();
            m_actions.OnModified += new NotifyListChangedEventHandler<IActionSettings>(OnActionsModified);
            m_additionalEvents.OnModified += new NotifyListChangedEventHandler<IEventSourceSettings>(OnAdditionalEventsModified);
        }

        /// <summary>
        /// Kopierkonstruktor
        /// </summary>
        /// <param name="settings"></param>
        public AlarmSettings(AlarmSettings settings)
        {
            // Copy also sets m_id, but the next line replaces it, so unlike Clone this copy gets
            // its own Id; m_configBackend stays null.
            Copy(settings, this);
            m_id = Misc.CreateUID();
            // Attached after Copy has filled the lists, so copying raises no storage rewrites.
            m_actions.OnModified += new NotifyListChangedEventHandler<IActionSettings>(OnActionsModified);
            m_additionalEvents.OnModified += new NotifyListChangedEventHandler<IEventSourceSettings>(OnAdditionalEventsModified);
        }

        /// <summary>
        /// Any of the five structural list changes leads to a full rewrite of the action sections;
        /// other change kinds are ignored.
        /// </summary>
        private void OnActionsModified(object sender, NotifyListChangedEventArgs<IActionSettings> e)
        {
            switch (e.Action)
            {
                case NotifyListChangedAction.Add:
                case NotifyListChangedAction.Remove:
                case NotifyListChangedAction.Replace:
                case NotifyListChangedAction.Reset:
                case NotifyListChangedAction.Move:
                    StoreActionList();
                    break;
            }
        }

        /// <summary>
        /// Same pattern as OnActionsModified, applied to the additional event sources.
        /// </summary>
        private void OnAdditionalEventsModified(object sender, NotifyListChangedEventArgs<IEventSourceSettings> e)
        {
            switch (e.Action)
            {
                case NotifyListChangedAction.Add:
                case NotifyListChangedAction.Remove:
                case NotifyListChangedAction.Replace:
                case NotifyListChangedAction.Reset:
                case NotifyListChangedAction.Move:
                    StoreAdditionalEventsList();
                    break;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Einzigartige Id dieses Einstellungsobjektes im aktuellen Programmlauf
        /// </summary>
        public virtual int Id
        {
            get { return m_id; }
        }

        ///<summary>Speicherort für die Konfiguration</summary>
        public IBosMonConfigurationStorage ConfigBackend
        {
            // Moving to a new storage first applies the template and then writes the complete
            // in-memory state into it, including filter lists, actions and events; assigning null
            // detaches the filter list and the actions instead.
            set
            {
                m_configBackend = value;

                if (value != null)
                {
                    m_configBackend.ApplyTemplate(this);
                    WriteConfiguration();
                }
                else
                {
                    ClearConfiguration();
                }
            }
            get { return m_configBackend; }
        }

        /// <summary>Ist bei diesem Alarm die RangeAlarm set option angewählt?</summary>
        public bool EnableRangeAlarmSet
        {

            // Each setter in this region updates the field first and then writes the same value
            // under its key.
            get { return m_enableRaSet; }
            set
            {
                m_enableRaSet = value;
                m_configBackend.WriteIfNotNull (CFG_ENABLE_RANGEALARM_SET, value);
            }
        }

        /// <summary>Ist bei diesem Alarm die RangeAlarm reset option angewählt?</summary>
        public bool EnableRangeAlarmReset
        {

            get { return m_enableRaReset; }
            set
            {
                m_enableRaReset = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_RANGEALARM_RESET, value);
            }
        }


        /// <summary>
        /// Filter zum Filtern von Telegrammen.
        /// </summary>
        public FilterList FilterItems { get { return m_filterList; } }

        /// <summary>
        /// Filter für zeitliche Einschränkung des Alarms
        /// </summary>
        public ITimeFilterList RestrictTimesFilterItems  { get { return m_restrictTimesFilterList; } }
        /// <summary>
        /// Filter zum automatischen Zeitquittieren von Alarmen
        /// </summary>
        public ITimeFilterList AlarmTimesFilterItems { get { return m_alarmTimesFilterList; } }



        public bool EnableTimeFilters
        {
            set
            {
                m_restrictTimes = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_TIMES, value);
            }
            get { return m_restrictTimes; }
        }

        public bool EnableLimitChannels
        {
            set
            {
                m_enableLimitChannels = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLE_LIMITCHANNELS, value);
            }
            get { return m_enableLimitChannels; }
        }

        /// <summary>
        /// Liste mit den konfigurierten Aktionen für diesen Alarm. Es gilt zu beachten, dass auch einige derzeit nicht genutzte Aktionen noch konfiguriert in einem Einstellungsobjekt stehen dürfen.
        /// </summary>
        public IActionSettings[] ActionSettings
        {
            // Returns a snapshot array; adding to or removing from it does not touch the live list
            // or storage.
            get { return m_actions.ToArray(); }
        }

        public int[] ChannelList
        {
            get { return m_channelList; }
            set
            {
                m_channelList = value;
                // The whole array is written as one joined string, so changing an element in place
                // is not persisted until the property is set again.
                m_configBackend.WriteIfNotNull (CFG_CHANNELS, ArrayEx.Concat(",", value, true));
            }
        }

        public int[] TelegramWindowIds
        {
            get { return m_telegramWindowIds; }
            set
            {
                m_telegramWindowIds = value;
                m_configBackend.WriteIfNotNull(CFG_TELEGRAMWINDOW_IDS, ArrayEx.Concat(",", value, true));
            }
        }
        /// <summary>
        /// Referenz auf das observierbare Aktionslisten-Objekt für Hinzufügen, Entfernen oder Anpassung. Die Konsistenz dieser Liste wird automatisch beibehalten.
        /// </summary>
        public LockedObservableList<IActionSettings> Actions
        {
            get
            {
                // Returns the live list, so callers' Add, Remove and similar calls reach
                // OnActionsModified and are persisted.
                return m_actions;
            }
        }

        /// <summary>
        /// Referenz auf das observierbare Listenobjekt für Hinzufügen, Entfernen oder Anpassung der zusätzlichen Ereignisquellen. Die Konsistenz dieser Liste wird automatisch beibehalten.
        /// </summary>
        public LockedObservableList<IEventSourceSettings> AdditionalEvents
        {
            get
            {
                return m_additionalEvents;
            }
        }

        /// <summary>Beschreibung dieser Alarmeinstellungen</summary>
        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                m_configBackend.WriteIfNotNull(CFG_DESCRIPTION, value);
            }
        }

        public bool Enabled
        {
            set
            {
                m_enabled = value;
                m_configBackend.WriteIfNotNull(CFG_ENABLED, value);
            }
            get { return m_enabled; }
        }

        public int BlindTime
        {
            set
            {
                // Rejects negative values before changing anything, so the field and storage keep
                // their old value on failure; 0 is accepted.
                if (value < 0) throw new BosMonArgumentException();
                m_blindTime = value;
                m_configBackend.WriteIfNotNull(CFG_BLINDTIME, value);
            }
            get { return m_blindTime; }
        }


        #endregion

        #region Actions & Additional Events Storage Management




        /// <summary>
        /// Rewrites the event sections from scratch: every item is detached, every section starting
        /// with "event" is removed, and each item gets a new section "event0", "event1", ... in
        /// list order. For example, after removing the middle one of three events the storage holds
        /// event0, event1 and numEvents = 2.
        /// </summary>
        private void StoreAdditionalEventsList()
        {
            // The remaining code uses this local copy of the field.
            IBosMonConfigurationStorage backend = m_configBackend;
            if (backend != null)
            {
                // Saving is paused while sections are removed and re-added; the finally block
                // resumes it even when a step throws.
                backend.SuspendSave();
                try
                {
                    foreach (IEventSourceSettings evt in m_additionalEvents)
                    {
                        // Items are detached before their old sections are removed.
                        evt.Storage = null;
                    }
                    //Ereignisquellen löschen
                    IBosMonConfigurationStorage[] s = backend.Sections;
                    foreach (IBosMonConfigurationStorage sec in s)
                    {
                        if (sec.Name.StartsWith(CFG_ADDITIONAL_EVENT))
                            backend.RemoveSection(sec);
                    }
                    //Ereignisquellen in Backend speichern
                    int i = 0;
                    foreach (IEventSourceSettings evt in m_additionalEvents)
                    {
                        evt.Storage = backend.AddSection(CFG_ADDITIONAL_EVENT + (i++).ToString());
                    }
                    // i ends as the number of sections created, so the stored count always matches
                    // the sections written here.
                    backend.Write(CFG_NUM_ADDITIONAL_EVENTS, i);
                }
                finally
                {
                    backend.ResumeSave();
                }
            }
        }

        /// <summary>
        /// Same rebuild as StoreAdditionalEventsList for actions, using the prefix "action" and the
        /// key CFG_NUM_ACTIONS.
        /// </summary>
        private void StoreActionList()
        {
            IBosMonConfigurationStorage backend = m_configBackend;
            if (backend != null)
            {
                backend.SuspendSave();
                try
                {
                    foreach (IActionSettings action in m_actions)
                    {
                        action.Storage = null;
                    }
                    //Aktionsliste löschen
                    IBosMonConfigurationStorage[] s = backend.Sections;
                    foreach (IBosMonConfigurationStorage sec in s)
                    {
                        if (sec.Name.StartsWith(CFG_ACTION))
                            backend.RemoveSection(sec);
                    }
                    //Aktionen in Backend speichern
                    int i = 0;
                    foreach (IActionSettings action in m_actions)
                    {
                        action.Storage = backend.AddSection(CFG_ACTION + (i++).ToString());
                    }
                    backend.Write(CFG_NUM_ACTIONS, i);
                }
                finally
                {
                    backend.ResumeSave();
                }
            }
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Joins the ids with commas, e.g. {3, 7} gives "3,7"; a null or empty array gives an empty
        /// string.
        /// </summary>
        private string ListToIds(int[] values)
        {
            string result = "";
            if (values != null)
            {
                foreach (int i in values)
                {
                    if (result.Length > 0)
                        result += ","+i.ToString();
                    else
                        result = i.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Splits on commas, drops empty tokens and skips any token that is not an int, e.g.
        /// "3,,x,7" gives {3, 7}. An empty string gives an empty array; value itself must not be
        /// null.
        /// </summary>
        private int[] IdsToList(string value)
        {
            string[] tokens = value.Split(new char[]{','}, StringSplitOptions.RemoveEmptyEntries);
            List<int> ids = new List<int>(tokens.Length);
            foreach (string tok in tokens)
            {
                int id;
                if (Int32.TryParse(tok, out id))
                    ids.Add(id);
            }
            return ids.ToArray()
;        }

        /// <summary>
        /// Loads actions from the sections action0 up to the stored count. Loading stops at the
        /// first missing section. An entry is skipped when its actionId has no provider (a missing
        /// key reads as -1) or when ReadAction throws; the exception is logged and loading
        /// continues with the next index.
        /// </summary>
        private void ReadActions()
        {
            // Clearing fires the list handler only when it is already attached, which is not the
            // case during construction.
            m_actions.Clear();
            int numActions = m_configBackend.ReadInteger(CFG_NUM_ACTIONS);
            for (int i = 0; i < numActions; i++)
            {
                if (m_configBackend.SectionExists(CFG_ACTION + i.ToString()))
                {
                    IBosMonConfigurationStorage backend = m_configBackend.GetSection(CFG_ACTION + i.ToString());
                    IActionProvider provider;
                    // The provider builds the action from its own section and receives this object
                    // as the owner.
                    if (m_helper.TryGetActionProvider(backend.ReadInteger(CFG_ACTION_ID, -1), out provider))
                    {
                        try
                        {
                            m_actions.Add(provider.ReadAction(this, backend));
                        }
                        catch (Exception ex)
                        {
                            BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramsEvents", "ReadActions", "Error while reading settings \"" + ex.Message + "\":" + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    break;
                }                
            }
            // If entries were skipped, the loaded actions are renumbered and the count is corrected
            // so that Sections matches what was actually loaded. For example a count of 3 with
            // "action1" missing loads only action0 and stores 1. ApplyTemplate runs again so the
            // template reflects the new count.
            if (m_actions.Count != numActions)
            {
                StoreActionList();
                m_configBackend.ApplyTemplate(this);
            }
        }

        /// <summary>
        /// Loads event sources with the same stop and skip rules as ReadActions, using event0...
        /// and the sourceId key.
        /// </summary>
        private void ReadAdditionalEvents()
        {
            m_additionalEvents.Clear();
            int numActions = m_configBackend.ReadInteger(CFG_NUM_ADDITIONAL_EVENTS);
            for (int i = 0; i < numActions; i++)
            {
                if (m_configBackend.SectionExists(CFG_ADDITIONAL_EVENT + i.ToString()))
                {
                    IBosMonConfigurationStorage backend = m_configBackend.GetSection(CFG_ADDITIONAL_EVENT + i.ToString());
                    IEventSourceProvider provider;
                    if (m_helper.TryGetEventSourceProvider(backend.ReadInteger(CFG_ADDITIONAL_EVENT_ID, -1), out provider))
                    {
                        try
                        {
                            m_additionalEvents.Add(provider.CreateEventSource(this, backend));
                        }
                        catch (Exception ex)
                        {
                            BosMonLog.WriteLine(LogSeverity.ERROR, "TelegramsEvents", "ReadAdditionalEvents", "Error while reading settings \"" + ex.Message + "\":" + ex.StackTrace);
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            // When fewer events loaded than the stored count, only the count is rewritten and the
            // sections keep their numbers; e.g. a count of 3 with "event1" missing stores 1 and
            // leaves event0 and event2 in place.
            if (m_additionalEvents.Count != numActions)
            {
                m_configBackend.Write(CFG_NUM_ADDITIONAL_EVENTS, m_additionalEvents.Count);
                m_configBackend.ApplyTemplate(this);
            }
        }

        /// <summary>
        /// Rebuilds all in-memory state from the backend; the three filter lists are created over
        /// their sub-sections, the restrict-times list in Quitt mode and the alarm-times list in
        /// Alarm mode.
        /// </summary>
        private void ReadConfiguration()
        {
            if (m_configBackend != null)
            {
                IBosMonConfigurationStorage fltStorage = m_configBackend.GetSection(CFG_SECTION_FILTERS);
                m_filterList = new FilterList(fltStorage);

                IBosMonConfigurationStorage timesStorage = m_configBackend.GetSection(CFG_SECTION_RESTRICT_TIMES);
                m_restrictTimesFilterList = new TimeFilterList(timesStorage, TIME_FILTER_MODE.Quitt);

                IBosMonConfigurationStorage alarmTimesStorage = m_configBackend.GetSection(CFG_SECTION_ALARM_TIMES);
                m_alarmTimesFilterList = new TimeFilterList(alarmTimesStorage, TIME_FILTER_MODE.Alarm);

                // Scalar values are read without range checks, so BlindTime's non-negative rule is
                // enforced only by its setter.
                m_enabled = m_configBackend.ReadBoolean(CFG_ENABLED);
                m_description = m_configBackend.ReadString(CFG_DESCRIPTION);
                m_blindTime = m_configBackend.ReadInteger(CFG_BLINDTIME);
                m_restrictTimes = m_configBackend.ReadBoolean(CFG_ENABLE_TIMES);
                m_enableLimitChannels = m_configBackend.ReadBoolean(CFG_ENABLE_LIMITCHANNELS);
                m_enableRaReset = m_configBackend.ReadBoolean(CFG_ENABLE_RANGEALARM_RESET);
                m_enableRaSet = m_configBackend.ReadBoolean(CFG_ENABLE_RANGEALARM_SET);
                // Actions and events are read after the scalar values; both may rewrite the stored
                // counts and re-apply the template.
                ReadActions();
                ReadAdditionalEvents();
                // Channels and telegram window ids are parsed from their comma strings; the
                // template default "" yields empty arrays.
                m_channelList = IdsToList(m_configBackend.ReadString(CFG_CHANNELS));
                m_telegramWindowIds = IdsToList(m_configBackend.ReadString(CFG_TELEGRAMWINDOW_IDS));
            }
        }

        /// <summary>
        /// Pushes the complete in-memory state into the current backend, used when a storage is
        /// attached through ConfigBackend.
        /// </summary>
        private void WriteConfiguration()
        {
            //Bereits angewendet als es Defaultwerte gab
            IBosMonConfigurationStorage backend = m_configBackend;
            if (backend != null)
            {
                m_configBackend.Write(CFG_ENABLED, m_enabled);
                m_configBackend.Write(CFG_DESCRIPTION, m_description);
                m_configBackend.Write(CFG_BLINDTIME, m_blindTime);
                m_configBackend.Write(CFG_ENABLE_TIMES, m_restrictTimes);
                m_configBackend.Write(CFG_ENABLE_LIMITCHANNELS, m_enableLimitChannels);
                m_configBackend.Write(CFG_ENABLE_RANGEALARM_RESET, m_enableRaReset);
                m_configBackend.Write(CFG_ENABLE_RANGEALARM_SET, m_enableRaSet);
                // Each filter section is created when missing, so the following GetSection call
                // finds it before the list is rebound to it.
                if (!m_configBackend.SectionExists(CFG_SECTION_FILTERS))
                    m_configBackend.AddSection(CFG_SECTION_FILTERS);

                if (m_filterList != null)
                    m_filterList.Storage = m_configBackend.GetSection(CFG_SECTION_FILTERS);

                if (!m_configBackend.SectionExists(CFG_SECTION_RESTRICT_TIMES))
                    m_configBackend.AddSection(CFG_SECTION_RESTRICT_TIMES);

                if (m_restrictTimesFilterList != null)
                    m_restrictTimesFilterList.ConfigBackend = m_configBackend.GetSection(CFG_SECTION_RESTRICT_TIMES);

                if (!m_configBackend.SectionExists(CFG_SECTION_ALARM_TIMES))
                    m_configBackend.AddSection(CFG_SECTION_ALARM_TIMES);

                if (m_alarmTimesFilterList != null)
                    m_alarmTimesFilterList.ConfigBackend = m_configBackend.GetSection(CFG_SECTION_ALARM_TIMES);

                m_configBackend.WriteIfNotNull(CFG_CHANNELS, ArrayEx.Concat(",", m_channelList, true));
                m_configBackend.WriteIfNotNull(CFG_TELEGRAMWINDOW_IDS, ArrayEx.Concat(",", m_telegramWindowIds, true));

                //Aktionen
                StoreActionList();

                //Zusätzliche Quellen
                StoreAdditionalEventsList();
            }
        }

        /// <summary>
        /// Detaches the filter list and every action from their storage; this dereferences
        /// m_filterList, so that list must already be set.
        /// </summary>
        private void ClearConfiguration()
        {
            m_filterList.Storage = null;            
            foreach (IActionSettings action in m_actions)
            {
                action.Storage = null;
            }
        }
        #endregion

        #region Misc

        public override string ToString()
        {
            // Returns the description, which can be null or empty.
            return m_description;
        }

        public TKeyVal<bool>[] BoolVariables
        {
            get
            {
                // Default values: the alarm starts enabled, and the time, channel and range-alarm
                // options start off.
                TKeyVal<bool>[] keyValues = new TKeyVal<bool>[]{
                    new TKeyVal<bool>(CFG_ENABLED, true),
                    new TKeyVal<bool>(CFG_ENABLE_TIMES, false),
                    new TKeyVal<bool>(CFG_ENABLE_LIMITCHANNELS, false),
                    new TKeyVal<bool>(CFG_ENABLE_RANGEALARM_SET, false),
                    new TKeyVal<bool>(CFG_ENABLE_RANGEALARM_RESET, false)
                };
                return keyValues;
            }
        }
        public TKeyVal<int>[] IntVariables
        {
            get 
            {
                // Counts default to 0, so a new storage starts with no action and no event
                // sections.
                TKeyVal<int>[] keyValues = new TKeyVal<int>[]{
                    new TKeyVal<int>(CFG_BLINDTIME, 0),
                    new TKeyVal<int>(CFG_NUM_ACTIONS, 0),
                    new TKeyVal<int>(CFG_NUM_ADDITIONAL_EVENTS, 0)                    
                };
                return keyValues;
            }
        }
        public TKeyVal<long>[] LongVariables
        {
            get { return null; }
        }
        public TKeyVal<string>[] StringVariables
        {
            get 
            {
                TKeyVal<string>[] keyValues = new TKeyVal<string>[]{
                    new TKeyVal<string>(CFG_DESCRIPTION, ""),
                    new TKeyVal<string>(CFG_CHANNELS, ""),
                    new TKeyVal<string>(CFG_TELEGRAMWINDOW_IDS,"")
                    };
                return keyValues;
            }
        }
        /// <summary>
        /// Lists the sections the template expects: the three filter sections first, then one entry
        /// per stored action and event count, with negative counts treated as 0. For example,
        /// numActions = 2 and numEvents = 1 give six entries: filters, restrictTimes, alarmTimes,
        /// action0, action1, event0.
        /// </summary>
        public TKeyVal<bool>[] Sections
        {
            get 
            {
                int index = 0;
                // Reads through m_configBackend, so this getter requires a backend.
                int numActions = m_configBackend.ReadInteger(CFG_NUM_ACTIONS, 0);
                if (numActions < 0)
                    numActions = 0;
                int numAdditional = m_configBackend.ReadInteger(CFG_NUM_ADDITIONAL_EVENTS, 0);
                if (numAdditional < 0)
                    numAdditional = 0;
                TKeyVal<bool>[] keyValues = new TKeyVal<bool>[numActions + numAdditional + 3];
                keyValues[index++] = new TKeyVal<bool>(CFG_SECTION_FILTERS, true);
                keyValues[index++] = new TKeyVal<bool>(CFG_SECTION_RESTRICT_TIMES, true);
                keyValues[index++] = new TKeyVal<bool>(CFG_SECTION_ALARM_TIMES, true);
                for (int i = 0; i < numActions; i++)
                {
                    keyValues[index++] = new TKeyVal<bool>(CFG_ACTION + i.ToString(), false);
                }
                for (int i = 0; i < numAdditional; i++)
                {
                    keyValues[index++] = new TKeyVal<bool>(CFG_ADDITIONAL_EVENT + i.ToString(), false);
                }
                return keyValues;
            }
        }

        #endregion


        #region ICloneable Member

        /// <summary>
        /// Kopiert die Einstellungen in ein neues Objekt. Das Objekt hält dann allerdings keine Referenz auf den Speicherort. 
        /// Diese Einstellungen können dann geändert werden, ohne das die Alarmeinstellungen direkt davon betroffen sind (z.B. für Optionsdialog)
        /// </summary>
        /// <returns>Kopiertes Einstellungsobjekt</returns>
        public object Clone()
        {
            // The private constructor leaves the backend null, so list additions made during Copy
            // are never written anywhere.
            AlarmSettings cloned = new AlarmSettings();
            Copy(this, cloned);
            return cloned;
        }

        /// <summary>
        /// Deep-copies the filter lists, actions and events, while the channel and window id arrays
        /// are assigned by reference and shared until a setter replaces one. The source's filter
        /// lists must be set, because they are cloned without a null check. Each cloned event
        /// source is re-pointed at the new owner before it is added; cloned actions get no owner
        /// reassignment here.
        /// </summary>
        private void Copy(AlarmSettings from, AlarmSettings to)
        {
            to.m_enabled = from.m_enabled;
            to.m_description = from.m_description;
            to.m_blindTime = from.m_blindTime;
            // Overwrites the target's id; the copy constructor assigns a new one afterwards, while
            // Clone keeps this value.
            to.m_id = from.m_id;
            to.m_helper = from.m_helper;
            to.m_filterList = (FilterList)from.m_filterList.Clone();
            to.m_enableLimitChannels = from.m_enableLimitChannels;
            to.m_channelList = from.m_channelList;
            to.m_telegramWindowIds = from.m_telegramWindowIds;
            to.m_enableRaReset = from.m_enableRaReset;
            to.m_enableRaSet = from.m_enableRaSet;
            to.m_restrictTimes = from.m_restrictTimes;
            to.m_restrictTimesFilterList = (ITimeFilterList)((ICloneable)from.m_restrictTimesFilterList).Clone();
            to.m_alarmTimesFilterList = (ITimeFilterList)((ICloneable)from.m_alarmTimesFilterList).Clone();
            foreach (IActionSettings action in from.m_actions)
            {
                to.Actions.Add((IActionSettings)action.Clone());
            }
            foreach (IEventSourceSettings evt in from.AdditionalEvents)
            {
                IEventSourceSettings cloned = (IEventSourceSettings)evt.Clone();
                cloned.AlarmSettings = to;
                to.AdditionalEvents.Add(cloned);
            }
        }
        #endregion
    }
}
