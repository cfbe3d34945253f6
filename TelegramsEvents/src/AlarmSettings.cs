using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BosMon.Collections;
using BosMon.Exceptions;
using BosMon.Log;
using BosMon.Prefs;
using BosMon.Utils;
using TelegramsEvents.Actions;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;
using TelegramFilter.Filter;
using TimeFilter.Filter;

/// <summary>
/// Configuration parameters storage class. Provides accessors for all configuration parameters and supports storage on any storage backend.
/// </summary>
internal sealed class AlarmSettings : IBosMonConfigurationTemplate, ICloneable, IAlarmSettings
{
    private static readonly string CONFIG_ALARM_FILTER_BASE = StringResolver.GetString(-1844668760);
    private static readonly string CONFIG_ALARM_FILTER = StringResolver.GetString(-1844669426);
    private static readonly string CONFIG_ALARM_DATE_TIME_FILTER = StringResolver.GetString(-1844669092);
    private static readonly string CONFIG_ALARM_DATE_TIME_EVT_FILTER = StringResolver.GetString(-1844669440);
    private static readonly string CONFIG_ALARM_ENABLED = StringResolver.GetString(-1844668988);
    private static readonly string CONFIG_ALARM_DESCRIPTION = StringResolver.GetString(-1844665380);
    private static readonly string CONFIG_ALARM_RETRY_COUNT = StringResolver.GetString(-1844668938);
    private static readonly string CONFIG_ALARM_SILENT_MODE = StringResolver.GetString(-1844669088);
    private static readonly string CONFIG_ALARM_REPEAT_ALARMS = StringResolver.GetString(-1844669170);
    private static readonly string CONFIG_ALARM_AUTO_CLOSE = StringResolver.GetString(-1844669067);
    private static readonly string CONFIG_ALARM_REQUIRE_ACK = StringResolver.GetString(-1844669112);
    private static readonly string CONFIG_ALARM_SELECTED_IDS = StringResolver.GetString(-1844669132);
    private static readonly string CONFIG_ALARM_IGNORED_IDS = StringResolver.GetString(-1844668963);
    private static readonly string CONFIG_STRING_ITEM_DELIMITER = StringResolver.GetString(-1844669147);
    private static readonly string CONFIG_ACTION_SECTION = StringResolver.GetString(-1844669034);
    private static readonly string CONFIG_ALARM_ACTIONS_COUNT = StringResolver.GetString(-1844669047);
    private static readonly string CONFIG_EVENT_PROVIDER_SECTION = StringResolver.GetString(-1844663884);
    private static readonly string CONFIG_ALARM_EVENT_PROVIDERS_COUNT = StringResolver.GetString(-1844668954);
    private static readonly string CONFIG_ALARM_PROVIDER_ID = StringResolver.GetString(-1844668745);
    private static readonly string CONFIG_EVENT_PROVIDER_ID = StringResolver.GetString(-1844669320);
    private static readonly string ALARM_CATEGORY_NAME = StringResolver.GetString(-1844662431);
    private static readonly string ALARM_ACTION_READ_TITLE = StringResolver.GetString(-1844669000);
    private static readonly string ALARM_EVENT_SRC_READ_TITLE = StringResolver.GetString(-1844669335);
    private static readonly string ALARM_ACTION_READ_EXCEPTION = StringResolver.GetString(-1844669018);
    private static readonly string ALARM_ACTION_READ_STACKTRACE = StringResolver.GetString(-1844669375);

    /// <summary>
    /// Configuration storage backend
    /// </summary>
    private IBosMonConfigurationStorage backend;
    
    /// <summary>
    /// Telegram filter
    /// </summary>
    private FilterList filter;
    
    /// <summary>
    /// Included time filter
    /// </summary>
    private ITimeFilterList timeFilter;
    
    /// <summary>
    /// Excluded time filter
    /// </summary>
    private ITimeFilterList timeEvtFilter;
    
    /// <summary>
    /// List of the selected IDs
    /// </summary>
    private int[] selectedIds;
    
    /// <summary>
    /// List of the ignored IDs
    /// </summary>
    private int[] ignoredIds;

    /// <summary>
    /// Plugin controller used to look up providers
    /// </summary>
    private TelegramsPluginController controller;
    
    /// <summary>
    /// Alarm description
    /// </summary>
    private string description;
    
    /// <summary>
    /// Silent mode flag
    /// </summary>
    private bool silentMode;
    
    /// <summary>
    /// Repeat alarms flag
    /// </summary>
    private bool repeatAlarms;
    
    /// <summary>
    /// Require acknowledge flag
    /// </summary>
    private bool requireAck;
    
    /// <summary>
    /// Auto close flag
    /// </summary>
    private bool autoClose;
    
    /// <summary>
    /// Number of retries
    /// </summary>
    private int retryCount;
    
    /// <summary>
    /// Unique ID of the alarm
    /// </summary>
    private int uid;

    /// <summary>
    /// List of all alarm actions
    /// </summary>
    private LockedObservableList<IActionSettings> actions = new LockedObservableList<IActionSettings>();

    /// <summary>
    /// List of all event sources
    /// </summary>
    private LockedObservableList<IEventSourceSettings> eventSources = new LockedObservableList<IEventSourceSettings>();

    /// <summary>
    /// Alarm enabled flag
    /// </summary>
    private bool enabled = true;


    /// <summary>
    /// Default constructor for AlarmSettings
    /// </summary>
    private AlarmSettings()
    {
        // A clone starts detached from storage; no setter writes anything until SetStorage
        // attaches a backend.
        backend = null;
        uid = Misc.CreateUID();
        actions.OnModified += ActionsSettingsEvent;
        eventSources.OnModified += EventSourceSettingsEvent;
    }

    /// <summary>
    /// Creates an instance of the AlarmSettings configuration parameters with the specified configuration backend and plugin controller.
    /// </summary>
    public AlarmSettings(TelegramsPluginController controller, IBosMonConfigurationStorage storage)
    {
        if (storage == null || controller == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.controller = controller;
        this.backend = storage;
        // A section stored under the old base name is renamed to the included time filter name
        // before the template is applied, so settings written in that layout are read as the
        // included time filter instead of being replaced by an empty section.
        if (this.backend.SectionExists(CONFIG_ALARM_FILTER_BASE))
        {
            this.backend.GetSection(CONFIG_ALARM_FILTER_BASE).Name = CONFIG_ALARM_DATE_TIME_FILTER;
        }
        // The template must be applied before Refresh so missing keys get their defaults and the
        // filter, time filter, action and event source sections exist when they are read.
        this.backend.ApplyTemplate(this);
        // Refresh runs before the list handlers are attached, so rebuilding the action and event
        // source lists here does not trigger a save back to storage.
        this.Refresh();
        this.uid = Misc.CreateUID();
        this.actions.OnModified += ActionsSettingsEvent;
        this.eventSources.OnModified += EventSourceSettingsEvent;
    }

    /// <summary>
    /// Copy costructor (assumes default state)
    /// </summary>
    /// <param name="settings">Original settings to copy</param>
    public AlarmSettings(AlarmSettings settings)
    {
        // Copy runs before the handlers are attached, so filling the action and event source lists
        // does not try to save them. The backend stays null here, so the copy is detached until
        // SetStorage is called.
        Copy(settings, this);
        // The copy gets its own ID, unlike Clone, which keeps the ID of the source because Copy
        // assigns it.
        this.uid = Misc.CreateUID();
        this.actions.OnModified += ActionsSettingsEvent;
        this.eventSources.OnModified += EventSourceSettingsEvent;
    }
    
    /// <summary>
    /// Action event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ActionsSettingsEvent(object sender, NotifyListChangedEventArgs<IActionSettings> e)
    {
        // Every structural change to the list rewrites all action sections, because sections are
        // numbered by list position and a removal or move shifts the numbers of the following
        // items.
        switch (e.Action)
        {
            case NotifyListChangedAction.Add:
            case NotifyListChangedAction.AddRange:
            case NotifyListChangedAction.RemoveRange:
            case NotifyListChangedAction.Replace:
            case NotifyListChangedAction.Clear:
            case NotifyListChangedAction.Remove:
            case NotifyListChangedAction.Move:
                SaveActions();
                break;
        }
    }

    /// <summary>
    /// Event sources event handler
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void EventSourceSettingsEvent(object sender, NotifyListChangedEventArgs<IEventSourceSettings> e)
    {
        // Same rule as for actions: any change renumbers the event source sections, so all of them
        // are rewritten.
        switch (e.Action)
        {
            case NotifyListChangedAction.Add:
            case NotifyListChangedAction.AddRange:
            case NotifyListChangedAction.RemoveRange:
            case NotifyListChangedAction.Replace:
            case NotifyListChangedAction.Clear:
            case NotifyListChangedAction.Remove:
            case NotifyListChangedAction.Move:
                SaveEventSources();
                break;
        }
    }

    /// <summary>
    /// Gets unique ID of the alarm
    /// </summary>
    public int GetInstanceId()
    {
        return this.uid;
    }

    /// <summary>
    /// Gets configuration storage instance
    /// </summary>
    /// <returns></returns>
    public IBosMonConfigurationStorage ConfigBackend { get { return GetStorage(); } set { SetStorage(value); } }

    /// <summary>
    /// Gets configuration storage instance
    /// </summary>
    /// <returns></returns>
    public IBosMonConfigurationStorage GetStorage()
    {
        return this.backend;
    }

    /// <summary>
    /// Sets configuration-storage instance for the configuration
    /// </summary>
    /// <param name="backend"></param>
    public void SetStorage(IBosMonConfigurationStorage backend)
    {
        // With a backend, the template is applied and the current in-memory values are written
        // into it; with null, the filter and actions are detached so they stop writing to the old
        // storage.
        this.backend = backend;
        if (backend != null)
        {
            this.backend.ApplyTemplate(this);
            this.Configure();
            return;
        }
        this.Reset();
    }

    /// <summary>
    /// Gets the require acknowledge flag
    /// </summary>
    public bool GetRequireAck()
    {
        return requireAck;
    }

    /// <summary>
    /// Sets the require acknowledge flag
    /// </summary>
    public void SetRequireAck(bool value)
    {
        this.requireAck = value;
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_REQUIRE_ACK, value);
    }

    /// <summary>
    /// Gets the auto close flag
    /// </summary>
    public bool GetAutoClose()
    {
        return autoClose;
    }

    /// <summary>
    /// Sets the auto close flag
    /// </summary>
    public void SetAutoClose(bool value)
    {
        this.autoClose = value;
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_AUTO_CLOSE, value);
    }

    /// <summary>
    /// Gets the telegram filter list instance
    /// </summary>
    public FilterList GetTelegramFilter()
    {
        return filter;
    }

    /// <summary>
    /// Gets the included time filter list instance
    /// </summary>
    public ITimeFilterList GetIncludedTimeFilter()
    {
        return timeFilter;
    }

    /// <summary>
    /// Gets the excluded time filter list instance
    /// </summary>
    public ITimeFilterList GetExcludedTimeFilter()
    {
        return timeEvtFilter;
    }

    /// <summary>
    /// Gets the silent mode flag
    /// </summary>
    public bool GetSilentMode()
    {
        return silentMode;
    }

    /// <summary>
    /// Sets the silent mode flag
    /// </summary>
    public void SetSilentMode(bool value)
    {
        this.silentMode = value;
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_SILENT_MODE, value);
    }

    /// <summary>
    /// Gets the repeat alarms flag
    /// </summary>
    public bool GetRepeatAlarms()
    {
        return repeatAlarms;
    }

    /// <summary>
    /// Sets the repeat alarms flag
    /// </summary>
    public void SetRepeatAlarms(bool value)
    {
        this.repeatAlarms = value;
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_REPEAT_ALARMS, value);
    }

    /// <summary>
    /// Gets action parameters
    /// </summary>
    public IActionSettings[] ActionSettings
    {
        get
        {
            return actions.ToArray();
        }
    }

    /// <summary>
    /// Gets selected IDs
    /// </summary>
    public int[] GetSelectedIds()
    {
        return this.selectedIds;
    }

    /// <summary>
    /// Sets selected IDs
    /// </summary>
    public void SetSelectedIds(int[] srcs)
    {
        this.selectedIds = srcs;
        // An empty or null ID array is stored through the same join helper; the stored form is
        // read back by ConvertStringToIntegerArray, which splits on commas only.
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_SELECTED_IDS,
                                               ArrayEx.Concat(CONFIG_STRING_ITEM_DELIMITER, srcs, true));
    }

    /// <summary>
    /// Gets ignored IDs
    /// </summary>
    public int[] GetIgnoredIds()
    {
        return ignoredIds;
    }

    /// <summary>
    /// Sets ignored IDs
    /// </summary>
    public void SetIgnoredIds(int[] srcs)
    {
        this.ignoredIds = srcs;
        BosMonConfigurationTools.WriteIfNotNull(this.backend, CONFIG_ALARM_IGNORED_IDS,
                                               ArrayEx.Concat(CONFIG_STRING_ITEM_DELIMITER, srcs, true));
    }

    /// <summary>
    /// Gets list of all actions
    /// </summary>
    public LockedObservableList<IActionSettings> GetActions()
    {
        return actions;
    }

    /// <summary>
    /// Gets list of all event sources
    /// </summary>
    public LockedObservableList<IEventSourceSettings> GetEventSources()
    {
        return eventSources;
    }

    /// <summary>
    /// Gets alarm description (user defined)
    /// </summary>
    public string Description
    {
        get
        {
            return description;
        }
    }

    /// <summary>
    /// Sets alarm description (user defined)
    /// </summary>
    public void SetDescription(string value)
    {
        description = value;
        BosMonConfigurationTools.WriteIfNotNull(backend, CONFIG_ALARM_DESCRIPTION, value);
    }

    /// <summary>
    /// Gets whether the alarm is enabled
    /// </summary>
    public bool Enabled
    {
        get
        {
            return enabled;
        }
    }

    /// <summary>
    /// Sets whether the alarm is enabled
    /// </summary>
    public void SetEnabled(bool value)
    {
        enabled = value;
        BosMonConfigurationTools.WriteIfNotNull(backend, CONFIG_ALARM_ENABLED, value);
    }

    /// <summary>
    /// Gets the retry count
    /// </summary>
    public int GetRetryCount()
    {
        return retryCount;
    }

    /// <summary>
    /// Sets the retry count.
    /// </summary>
    /// <param name="val">Retry count</param>
    /// <exception cref="BosMonArgumentException">Negative retry count</exception>
    public void SetRetryCount(int val)
    {
        // Zero is allowed and means no retries; only negative values are rejected, and the field
        // keeps its old value.
        if (val < 0)
        {
            throw new BosMonArgumentException();
        }
        this.retryCount = val;
        BosMonConfigurationTools.WriteIfNotNull(backend, CONFIG_ALARM_RETRY_COUNT, val);
    }

    /// <summary>
    /// Saves all event source templates to the backend storage
    /// </summary>
    private void SaveEventSources()
    {
        // Without a backend nothing is persisted; the in-memory list is the only copy.
        if (backend != null)
        {
            // Suspend saving of updated values
            backend.SuspendSave();

            try
            {
                // Clear all events template
                foreach (var ep in eventSources)
                {
                    // Each item is detached from its old section first, so removing the sections
                    // below does not leave items bound to deleted storage.
                    ep.Storage = null;
                }

                // Clear all config sections
                var ss = this.backend.Sections;
                for (int i = 0; i < ss.Length; i++)
                {
                    var sect = ss[i];
                    // Every section whose name starts with the event source prefix is removed,
                    // including leftovers beyond the current count, so stale entries cannot be
                    // read back later.
                    if (sect.Name.StartsWith(CONFIG_EVENT_PROVIDER_SECTION))
                    {
                        this.backend.RemoveSection(sect);
                    }
                }

                // And create new config for all events
                int index = 0;
                foreach (var ep in eventSources)
                {
                    // Sections are renumbered from zero in list order; for three sources the names
                    // end in 0, 1 and 2 and the stored count is 3. Assigning Storage lets each
                    // item write its own settings into the new section.
                    ep.Storage = this.backend.AddSection(CONFIG_EVENT_PROVIDER_SECTION + (index++));
                }
                this.backend.Write(CONFIG_ALARM_EVENT_PROVIDERS_COUNT, index);
            }
            finally
            {
                // Restore save activity
                this.backend.ResumeSave();
            }
        }
    }

    /// <summary>
    /// Saves all action templates to the backend storage
    /// </summary>
    private void SaveActions()
    {
        // Same scheme as SaveEventSources, applied to the action sections and the action count.
        if (backend != null)
        {
            // Suspend saving of updated values
            backend.SuspendSave();
            try
            {
                // Clear all actions template
                foreach (var ap in actions)
                {
                    ap.Storage = null;
                }

                // Clear all config sections
                var ss = this.backend.Sections;
                for (int i = 0; i < ss.Length; i++)
                {
                    var sect = ss[i];
                    // All sections with the action prefix are removed, including ones left over
                    // from a larger earlier list.
                    if (sect.Name.StartsWith(CONFIG_ACTION_SECTION))
                    {
                        this.backend.RemoveSection(sect);
                    }
                }

                // And create new config for all actions
                int index = 0;
                foreach (var ap in actions)
                {
                    // Actions are stored in list order in sections ending 0, 1, 2, and the count
                    // written afterwards matches the number created.
                    ap.Storage = this.backend.AddSection(CONFIG_ACTION_SECTION + (index++));
                }
                this.backend.Write(CONFIG_ALARM_ACTIONS_COUNT, index);
            }
            finally
            {
                // Restore save activity
                this.backend.ResumeSave();
            }
        }
    }

    /// <summary>
    /// Converts a comma delimited list of integer values to an array of integer numbers.
    /// </summary>
    /// <param name="str">Input string list</param>
    /// <returns>
    /// An array of integers
    /// </returns>
    private int[] ConvertStringToIntegerArray(string str)
    {
        // Entries that are empty or not valid integers are dropped without an error; for example
        // "3,,x,7" gives [3, 7]. An empty string gives an empty array.
        string[] substr = str.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        List<int> rc = new List<int>(substr.Length);
        foreach (var item in substr)
        {
            int val;
            if (int.TryParse(item, out val))
            {
                rc.Add(val);
            }
        }
        return rc.ToArray();
    }

    /// <summary>
    /// Reads all actions from the configuration backend
    /// </summary>
    private void ReadActions()
    {
        // Clear action list
        this.actions.Clear();

        // Read actions count
        int i;
        // A count stored as zero or less makes the loop do nothing, and the list stays empty.
        int ic = backend.ReadInteger(CONFIG_ALARM_ACTIONS_COUNT);
        for (i = 0; i < ic; i++)
        {
            // Check if config section exists
            if (!backend.SectionExists(CONFIG_ACTION_SECTION + i))
            {
                // Reading stops at the first missing section, so later sections are ignored even
                // if they exist.
                break;
            }

            var section = backend.GetSection(CONFIG_ACTION_SECTION + i);
            IActionProvider provider;

            // A section whose provider ID is missing (read as -1) or unknown is skipped. A
            // provider that throws is logged and skipped too, so one bad action does not stop the
            // rest from loading.
            if (controller.TryFindActionProvider(section.ReadInteger(CONFIG_ALARM_PROVIDER_ID, -1), out provider))
            {
                try
                {
                    this.actions.Add(provider.ReadAction(this, section));
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, ALARM_CATEGORY_NAME, ALARM_ACTION_READ_TITLE, ALARM_ACTION_READ_EXCEPTION + e.Message + ALARM_ACTION_READ_STACKTRACE + e.StackTrace);
                }
            }
        }

        // If action count is not the same as number stored in the root config, renumber the
        // sections of the loaded actions and update it
        if (this.actions.Count != ic)
        {
            SaveActions();
            backend.ApplyTemplate(this);
        }
    }

    /// <summary>
    /// Reads all event sources from the configuration backend
    /// </summary>
    private void ReadEventSources()
    {
        // Clear event source list
        this.eventSources.Clear();

        // Read event sources count
        int i;
        // Same rules as ReadActions: reading stops at the first missing section, and entries with
        // an unknown provider or a failing read are skipped.
        int ic = backend.ReadInteger(CONFIG_ALARM_EVENT_PROVIDERS_COUNT);
        for (i = 0; i < ic; i++)
        {
            // Check if config section exists
            if (!backend.SectionExists(CONFIG_EVENT_PROVIDER_SECTION + i))
            {
                break;
            }

            var section = backend.GetSection(CONFIG_EVENT_PROVIDER_SECTION + i);
            IEventSourceProvider provider;

            var id = section.ReadInteger(CONFIG_EVENT_PROVIDER_ID, -1);
            if (controller.TryFindEventSourceProvider(id, out provider))
            {
                try
                {
                    this.eventSources.Add(provider.CreateEventSource(this, section));
                }
                catch (Exception e)
                {
                    BosMonLog.WriteLine(LogSeverity.Error, ALARM_CATEGORY_NAME, ALARM_EVENT_SRC_READ_TITLE, ALARM_ACTION_READ_EXCEPTION + e.Message + ALARM_ACTION_READ_STACKTRACE + e.StackTrace);
                }
            }
        }

        // If event source count is not the same as number stored in the root config, update it
        if (this.eventSources.Count != ic)
        {
            backend.Write(CONFIG_ALARM_EVENT_PROVIDERS_COUNT, this.eventSources.Count);
            backend.ApplyTemplate(this);
        }
    }

    /// <summary>
    /// Refresh configuration from the configuration backend
    /// </summary>
    private void Refresh()
    {
        if (backend != null)
        {
            // Create and add filter
            var filterSection = backend.GetSection(CONFIG_ALARM_FILTER);
            // The filters are built directly on their backend sections, so later edits are written
            // to storage by the filter objects themselves.
            this.filter = new FilterList(filterSection);

            // Create and add date/time filter
            var dateTimeSection = backend.GetSection(CONFIG_ALARM_DATE_TIME_FILTER);
            
            // The included filter uses the section renamed from the old base name in the
            // constructor.
            this.timeFilter = new TimeFilterList(dateTimeSection, TIME_FILTER_MODE.TIME_FILTER_MODE_INCLUDE);

            // Create and add date/time filter
            var dateTimeEvtSection = backend.GetSection(CONFIG_ALARM_DATE_TIME_EVT_FILTER);

            this.timeEvtFilter = new TimeFilterList(dateTimeEvtSection, TIME_FILTER_MODE.TIME_FILTER_MODE_EXCLUDE);

            // Read parameters
            this.enabled = backend.ReadBoolean(CONFIG_ALARM_ENABLED);
            this.description = backend.ReadString(CONFIG_ALARM_DESCRIPTION);
            this.retryCount = backend.ReadInteger(CONFIG_ALARM_RETRY_COUNT);
            this.silentMode = backend.ReadBoolean(CONFIG_ALARM_SILENT_MODE);
            this.repeatAlarms = backend.ReadBoolean(CONFIG_ALARM_REPEAT_ALARMS);
            this.autoClose = backend.ReadBoolean(CONFIG_ALARM_AUTO_CLOSE);
            this.requireAck = backend.ReadBoolean(CONFIG_ALARM_REQUIRE_ACK);
            // Actions and event sources are read after the scalar settings, because providers
            // receive this instance and may read it while building their items.
            ReadActions();
            ReadEventSources();
            // The stored ID lists are parsed leniently; a missing value gives an empty array,
            // because the template default is an empty string.
            this.selectedIds = ConvertStringToIntegerArray(backend.ReadString(CONFIG_ALARM_SELECTED_IDS));
            this.ignoredIds = ConvertStringToIntegerArray(backend.ReadString(CONFIG_ALARM_IGNORED_IDS));
        }
    }

    /// <summary>
    /// Write all parameters to the configuration backend
    /// </summary>
    private void Configure()
    {
        if (backend != null)
        {
            // Values are written from memory into the new backend, so settings edited while
            // detached are kept.
            backend.Write(CONFIG_ALARM_ENABLED, this.enabled);
            backend.Write(CONFIG_ALARM_DESCRIPTION, this.description);
            backend.Write(CONFIG_ALARM_RETRY_COUNT, this.retryCount);
            backend.Write(CONFIG_ALARM_SILENT_MODE, this.silentMode);
            backend.Write(CONFIG_ALARM_REPEAT_ALARMS, this.repeatAlarms);
            backend.Write(CONFIG_ALARM_AUTO_CLOSE, this.autoClose);
            backend.Write(CONFIG_ALARM_REQUIRE_ACK, this.requireAck);

            // Create filter section if not created yet
            if (!backend.SectionExists(CONFIG_ALARM_FILTER))
            {
                backend.AddSection(CONFIG_ALARM_FILTER);
            }
            if (this.filter != null)
            {
                this.filter.Storage = backend.GetSection(CONFIG_ALARM_FILTER);
            }

            // Create included time filter section if not created yet
            if (!backend.SectionExists(CONFIG_ALARM_DATE_TIME_FILTER))
            {
                backend.AddSection(CONFIG_ALARM_DATE_TIME_FILTER);
            }
            if (this.timeFilter != null)
            {
                this.timeFilter.ConfigBackend = backend.GetSection(CONFIG_ALARM_DATE_TIME_FILTER);
            }

            // Create excluded time filter section if not created yet
            if (!backend.SectionExists(CONFIG_ALARM_DATE_TIME_EVT_FILTER))
            {
                backend.AddSection(CONFIG_ALARM_DATE_TIME_EVT_FILTER);
            }
            if (this.timeEvtFilter != null)
            {
                this.timeEvtFilter.ConfigBackend = backend.GetSection(CONFIG_ALARM_DATE_TIME_EVT_FILTER);
            }

            // Write selected and ignored lists
            BosMonConfigurationTools.WriteIfNotNull(backend, CONFIG_ALARM_SELECTED_IDS,
                                                   ArrayEx.Concat(CONFIG_STRING_ITEM_DELIMITER, this.selectedIds, true));
            BosMonConfigurationTools.WriteIfNotNull(backend, CONFIG_ALARM_IGNORED_IDS,
                                                   ArrayEx.Concat(CONFIG_STRING_ITEM_DELIMITER, this.ignoredIds, true));

            // The lists are written last, which renumbers their sections and binds each item to
            // its new storage.
            SaveActions();
            SaveEventSources();
        }
    }

    /// <summary>
    /// Detaches the filter and all actions from the configuration backend
    /// </summary>
    private void Reset()
    {
        // This assumes the filter was already created by Refresh or Copy. Event sources are not
        // detached here.
        this.filter.Storage = null;
        foreach (var action in actions)
        {
            action.Storage = null;
        }
    }

    /// <summary>
    /// Converts alarm description to a string.
    /// </summary>
    /// <returns>String representation of the alarm (description)</returns>
    public override string ToString()
    {
        // Returns null when no description has been read or set.
        return description;
    }

    /// <summary>
    /// Template defaults: an alarm is enabled unless storage says otherwise, and every other flag
    /// starts as false.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[] {
                                           new TKeyVal<bool>(CONFIG_ALARM_ENABLED, true),
                                           new TKeyVal<bool>(CONFIG_ALARM_SILENT_MODE, false),
                                           new TKeyVal<bool>(CONFIG_ALARM_REPEAT_ALARMS, false),
                                           new TKeyVal<bool>(CONFIG_ALARM_REQUIRE_ACK, false),
                                           new TKeyVal<bool>(CONFIG_ALARM_AUTO_CLOSE, false)
                                       };
        }
    }

    /// <summary>
    /// Both counts default to zero, so a new storage starts with no action or event source
    /// sections.
    /// </summary>
    public TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
                       {
                           new TKeyVal<int>(CONFIG_ALARM_RETRY_COUNT, 0),
                           new TKeyVal<int>(CONFIG_ALARM_ACTIONS_COUNT, 0),
                           new TKeyVal<int>(CONFIG_ALARM_EVENT_PROVIDERS_COUNT, 0)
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
                           new TKeyVal<string>(CONFIG_ALARM_DESCRIPTION, string.Empty),
                           new TKeyVal<string>(CONFIG_ALARM_SELECTED_IDS, string.Empty),
                           new TKeyVal<string>(CONFIG_ALARM_IGNORED_IDS, string.Empty)
                       };
        }
    }

    /// <summary>
    /// The section template is built from the counts currently in storage. A negative count is
    /// treated as zero. For 2 actions and 1 event source there are 6 entries: the three filter
    /// sections, which are created when missing (true), then action sections 0 and 1 and event
    /// source section 0 (false).
    /// </summary>
    public TKeyVal<bool>[] Sections
    {
        get
        {
            int i = 0;
            int actions = this.backend.ReadInteger(CONFIG_ALARM_ACTIONS_COUNT, 0);

            if (actions < 0)
            {
                actions = 0;
            }

            int evtSrc = this.backend.ReadInteger(CONFIG_ALARM_EVENT_PROVIDERS_COUNT, 0);

            if (evtSrc < 0)
            {
                evtSrc = 0;
            }

            // Set create new sections if not present
            TKeyVal<bool>[] rc = new TKeyVal<bool>[actions + evtSrc + 3];
            rc[i++] = new TKeyVal<bool>(CONFIG_ALARM_FILTER, true);
            rc[i++] = new TKeyVal<bool>(CONFIG_ALARM_DATE_TIME_FILTER, true);
            rc[i++] = new TKeyVal<bool>(CONFIG_ALARM_DATE_TIME_EVT_FILTER, true);

            // Generate action section descriptions
            for (int x = 0; x < actions; x++)
            {
                rc[i++] = new TKeyVal<bool>(CONFIG_ACTION_SECTION + x, false);
            }

            // Generate event source section descriptions
            for (int x = 0; x < evtSrc; x++)
            {
                rc[i++] = new TKeyVal<bool>(CONFIG_EVENT_PROVIDER_SECTION + x, false);
            }

            return rc;
        }
    }

    /// <summary>
    /// Duplicate configuration
    /// </summary>
    /// <returns></returns>
    public object Clone()
    {
        // The private constructor keeps the new object detached from storage and attaches the list
        // handlers before Copy runs, so adding the copied items with no backend saves nothing.
        AlarmSettings rc = new AlarmSettings();
        Copy(this, rc);
        return rc;
    }

    /// <summary>
    /// Perform copy
    /// </summary>
    /// <param name="src"></param>
    /// <param name="dst"></param>
    private void Copy(AlarmSettings src, AlarmSettings dst)
    {
        dst.enabled = src.enabled;
        dst.description = src.description;
        dst.retryCount = src.retryCount;
        // The source ID is copied here; the copy constructor then replaces it with a new one.
        dst.uid = src.uid;
        dst.controller = src.controller;
        // The filters and the list items are cloned, but the ID arrays are shared with the source,
        // so the two objects refer to the same arrays.
        dst.filter = (FilterList)src.filter.Clone();
        dst.silentMode = src.silentMode;
        dst.selectedIds = src.selectedIds;
        dst.ignoredIds = src.ignoredIds;
        dst.repeatAlarms = src.repeatAlarms;
        dst.autoClose = src.autoClose;
        dst.requireAck = src.requireAck;
        dst.timeFilter = (ITimeFilterList)((ICloneable)src.timeFilter).Clone();
        dst.timeEvtFilter = (ITimeFilterList)((ICloneable)src.timeEvtFilter).Clone();
        foreach (IActionSettings action in src.actions)
        {
            dst.GetActions().Add((IActionSettings)action.Clone());
        }
        foreach (IEventSourceSettings evSrc in src.GetEventSources())
        {
            var e2 = (IEventSourceSettings)evSrc.Clone();
            // Each cloned event source is pointed at its new owner so it does not refer back to
            // the source settings.
            e2.AlarmSettings = dst;
            dst.GetEventSources().Add(e2);
        }
    }
}
