/*
 * Stores the settings of an alarm action that sends to a set of accounts, and keeps them in step
 * with an optional configuration storage. Each setter updates its field and writes the value
 * straight to the storage when one is attached. ReadConfig loads every field from the storage, and
 * Save writes them all back. The template properties give the storage the keys and default values
 * it should hold. The accounts to send to are picked either from numbered per-account sections or
 * by matching account tags. ExecuteAction hands the settings and the event's extra data to the
 * provider.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using BosMon.Data.Location;
using BosMon.Data.Serialization;
using BosMon.Data.Variables;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;
using BosMon.Log;

using TelegramsEvents;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

#endregion

#region Action implementation

internal sealed partial class TagActionSettings : ActionSettings, IBosMonConfigurationTemplate, IActionSettings, ICloneable
{
    #region Fileds, Variables

    /// <summary>
    /// Gates the five free-text fields (description, notify title, section name, custom text, extra
    /// notes): their setters write to storage, ReadConfig loads them and Save writes them only
    /// while this flag is true.
    /// </summary>
    private bool m_extendedEnabled;
    private SendMode m_actionMode;
    private ILocation m_location;
    private bool m_alertFlag;
    private int m_repeatCount;
    private bool m_skipFlag;
    /// <summary>
    /// Null while the settings are detached; assigning the Storage property attaches a storage and
    /// writes the whole state into it.
    /// </summary>
    private IBosMonConfigurationStorage m_storage;
    private AlarmActionProvider m_provider;
    /// <summary>
    /// One entry per numbered subsection of the storage; the count is stored separately under its
    /// own key.
    /// </summary>
    private AccountConfiguration[] m_sections;
    private SelectionMode m_selectionMode;
    private bool m_enabled = true;
    private string m_notifyTitle = string.Empty;
    private string m_description = string.Empty;
    private string m_extraNotes = string.Empty;
    private string m_customText = string.Empty;
    private string m_sectionName = string.Empty;
    private string m_outputPath = string.Empty;
    /// <summary>
    /// ReadConfig fills this holder from stored ids, SetAccountTags fills it from tag objects, and
    /// GetAccountTags reads its Values.
    /// </summary>
    private LazyAccountTagsArray m_accountTags = new LazyAccountTagsArray();

    #endregion

    /// <summary>
    /// Starts with no storage, so setters change only the fields until a storage is assigned
    /// through Storage.
    /// </summary>
    public TagActionSettings(AlarmActionProvider action, IAlarmSettings settings)
    : base (StringTable.wa(757349939), settings)
    {
        m_provider = action ?? throw new BosMonArgumentNullException();
        m_storage = null;
    }

    // Получим настройки:
    public TagActionSettings(AlarmActionProvider action, IAlarmSettings settings, IBosMonConfigurationStorage storage)
    : base (StringTable.wa(757349939), settings)
    {
        if (action == null || storage == null)
            throw new BosMonArgumentNullException();

        m_provider = action;
        m_storage = storage;

        // The template is applied before ReadConfig, so the keys it lists exist with their
        // defaults before they are read. The Sections template property reads m_storage, so the
        // storage must already be assigned at this point.
        m_storage.ApplyTemplate(this);
        ReadConfig();
    }

    public int GetRepeatCount()
    {
        return m_repeatCount;
    }

    public void SetRepeatCount(int count)
    {
        m_repeatCount = count;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338207), count);
    }

    public bool GetAlertFlag()
    {
        return m_alertFlag;
    }

    public void SetAlertFlag(bool value)
    {
        m_alertFlag = value;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338167), value);
    }

    public bool GetSkipFlag()
    {
        return m_skipFlag;
    }

    public void SetSkipFlag(bool value)
    {
        // Like most setters, the skip flag and output path are written to storage when it is
        // attached.
        m_skipFlag = value;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338429), value);
    }

    public string GetOutputPath()
    {
        return m_outputPath;
    }

    public void SetOutputPath(string path)
    {
        m_outputPath = path;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338395), path);
    }

    public AccountConfiguration[] GetSections()
    {
        return m_sections;
    }

    public void SetSections(AccountConfiguration[] sections)
    {
        // Counts the sections written; the final value becomes the stored section count, e.g.
        // three sections are stored as subsections numbered 0, 1 and 2 with a count of 3.
        int index = 0;

        if (m_storage != null)
        {
            // Saving is suspended for the batch of removals and additions and resumed in the
            // finally block, so an exception cannot leave the storage suspended.
            m_storage.SuspendSave();
            try
            {
                if (m_sections != null)
                {
                    // The storage sections of the old entries are removed first, so sections from
                    // a longer previous list do not remain.
                    foreach (AccountConfiguration oldSection in m_sections)
                        m_storage.RemoveSection(oldSection.Storage);
                }

                m_sections = sections;

                if (m_sections != null)
                {
                    foreach (AccountConfiguration section in m_sections)
                    {
                        // A subsection left under the same numbered name is dropped, so each new
                        // section gets a freshly added, empty subsection.
                        if (m_storage.SectionExists(StringTable.wa(757338157) + index.ToString()))
                            m_storage.RemoveSection(StringTable.wa(757338157) + index.ToString());

                        section.Storage = m_storage.AddSection(StringTable.wa(757338157) + index.ToString());
                        index++;
                    }
                }

                m_storage.Write(StringTable.wa(757338140), index);
            }
            finally
            {
                m_storage.ResumeSave();
            }
        }
        else
        {
            // Without storage only the array reference is replaced; nothing is numbered or
            // counted.
            m_sections = sections;
        }
    }

    public IAccountTag[] GetAccountTags()
    {
        return m_accountTags.Values;
    }

    public void SetAccountTags(IAccountTag[] tags)
    {
        // Only entries that are AccountTag instances are kept in the holder, but the ids of all
        // passed tags are written. A null array clears the holder and writes a null id sequence.
        m_accountTags.Values = tags?.OfType<AccountTag>().ToArray();
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338126),
            ArrayEx.Concat<int>(StringTable.wa(757338363), tags == null ? null : tags.Select(tag => tag.Id), true));
    }

    public SelectionMode GetSelectionMode()
    {
        return m_selectionMode;
    }

    public void SetSelectionMode(SelectionMode mode)
    {
        m_selectionMode = mode;
        // The mode is stored by name; ReadConfig parses it back without regard to case.
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338339), mode.ToString());
    }

    /// <summary>Возвращает наше задание.</summary>
    public IActionProvider ActionProvider { get { return m_provider; } }

    public int GetVersion()
    {
        return 8;
    }

    // Сохраняем настройки в хранилище.
    public IBosMonConfigurationStorage Storage
    {
        get { return m_storage; }
        set
        {
            // Save runs right after a non-null storage is assigned, so the whole current state
            // replaces what the storage held. Assigning null only detaches it.
            m_storage = value;

            if (value != null)
                Save();
        }
    }

    public bool Enabled
    {
        get { return m_enabled; }
        set
        {
            m_enabled = value;
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338327), value);
        }
    }

    public SendMode GetActionMode()
    {
        return m_actionMode;
    }

    public void SetActionMode(SendMode mode)
    {
        m_actionMode = mode;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338309), (int)mode);
    }

    public ILocation GetLocation()
    {
        return m_location;
    }

    public void SetLocation(ILocation location)
    {
        m_location = location;
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338296),
            location != null ? location.ToString(StringTable.wa(757338279)) : string.Empty);
    }

    public string GetCustomText()
    {
        return m_customText;
    }

    public void SetCustomText(string text)
    {
        m_customText = text;
        // While the extended flag is off, the text still changes in memory but is not written to
        // storage.
        if (m_extendedEnabled)
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757350089), text);
    }

    public string GetExtraNotes()
    {
        return m_extraNotes;
    }

    public void SetExtraNotes(string notes)
    {
        m_extraNotes = notes;
        if (m_extendedEnabled)
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757350097), notes);
    }

    public void SetDescription(string description)
    {
        // The description goes to the base class and is kept in m_description, the field that
        // ReadConfig fills.
        base.Description = description;
        m_description = description;
        if (m_extendedEnabled)
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757350039), description);
    }

    public string GetNotifyTitle()
    {
        return m_notifyTitle;
    }

    public void SetNotifyTitle(string title)
    {
        m_notifyTitle = title;
        if (m_extendedEnabled)
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757350049), title);
    }

    public string GetSectionName()
    {
        return m_sectionName;
    }

    public void SetSectionName(string name)
    {
        m_sectionName = name;
        if (m_extendedEnabled)
            BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757350258), name);
    }

    public bool GetExtendedEnabled()
    {
        return m_extendedEnabled;
    }

    public void SetExtendedEnabled(bool value)
    {
        m_extendedEnabled = value;
        // Both true and false are written, so the next ReadConfig sees the current flag.
        BosMonConfigurationTools.WriteIfNotNull(m_storage, StringTable.wa(757338287), value);
    }

    public override string Name
    {
        get
        {
            // The count includes only active accounts that have a login name, because both filter
            // flags are passed as true.
            IAccountSettings[] accounts = EnumerateMatchingAccounts(true, true).ToArray();
            return string.Format(StringTable.wa(757338270), accounts.Length);
        }
    }

    // Список номерков отмеченных к рассылке.
    public IEnumerable<IAccountSettings> EnumerateMatchingAccounts(bool onlyActive, bool requireLoginName)
    {
        // Returns true when the candidate must be left out: it is inactive while only active
        // accounts are wanted, or it has an empty login name while one is required. Callers keep
        // accounts for which it returns false.
        bool Matches(IAccountSettings candidate)
        {
            if (onlyActive && !candidate.IsActive)
                return true;

            if (requireLoginName && string.IsNullOrEmpty(((IUserName)candidate).LoginName))
                return true;

            return false;
        }

        // Accounts is an alias of Manual, so it also takes this branch. Any other mode value
        // yields no accounts.
        if (GetSelectionMode() == SelectionMode.Manual)
        {
            AccountConfiguration[] sections = GetSections();
            if (sections == null)
                yield break;

            // Sections whose GetAccount returns null are skipped, as are accounts rejected by the
            // filter.
            foreach (IAccountSettings account in sections.Select(section => section.GetAccount()).Where(acc => acc != null && !Matches(acc)))
                yield return account;
        }
        else if (GetSelectionMode() == SelectionMode.Tags)
        {
            // In tag mode every account known to the host's access manager is checked against the
            // tag list, and no tags means no accounts at all.
            IAccessManager accessManager = BosMon.BosMonClasses.Host.GetAccessManager();
            IAccountTag[] tags = GetAccountTags();
            if (tags == null || tags.Length == 0)
                yield break;

            foreach (IAccountSettings account in accessManager.Accounts.Get<IAccountSettings>().Where(acc => IsTagMatch(acc, tags, Matches)))
                yield return account;
        }
    }

    private void ReadConfig()
    {
        m_enabled = m_storage.ReadBoolean(StringTable.wa(757338327));
        // The stored ids are a comma-separated list; only the ids are loaded here.
        m_accountTags.Ids = ArrayEx.ExplodeInt(',', m_storage.ReadString(StringTable.wa(757338126)));

        int count = m_storage.ReadInteger(StringTable.wa(757338140));
        List<AccountConfiguration> sections = new List<AccountConfiguration>(count);

        // A section that fails to load is logged and skipped, so m_sections can hold fewer entries
        // than the stored count. Later sections are still read by their own numbers.
        for (int num = 0; num < count; num++)
        {
            try
            {
                sections.Add(new AccountConfiguration(m_storage.GetSection(StringTable.wa(757338157) + num.ToString())));
            }
            catch (Exception ex)
            {
                BosMonLog.WriteLine(LogSeverity.Error, StringTable.wa(757338475), StringTable.wa(757339024), StringTable.wa(757338462) + ex.Message);
            }
        }

        m_sections = sections.ToArray();

        string location = m_storage.ReadString(StringTable.wa(757338296));
        // An empty stored string means no location, so m_location becomes null rather than a
        // parsed value.
        if (location.Length == 0)
            m_location = null;
        else
            m_location = Location.FromString(location);

        m_actionMode = (SendMode)m_storage.ReadInteger(StringTable.wa(757338309));
        m_alertFlag = m_storage.ReadBoolean(StringTable.wa(757338167));
        m_repeatCount = m_storage.ReadInteger(StringTable.wa(757338207));
        // A missing extended flag reads as false, so the five text fields keep their empty
        // defaults.
        m_extendedEnabled = m_storage.ReadBoolean(StringTable.wa(757338287), false);

        if (m_extendedEnabled)
        {
            m_description = m_storage.ReadString(StringTable.wa(757350039), string.Empty);
            // The base class description is set as well, so it matches what SetDescription would
            // have set.
            base.Description = m_description;
            m_notifyTitle = m_storage.ReadString(StringTable.wa(757350049), string.Empty);
            m_sectionName = m_storage.ReadString(StringTable.wa(757350258), string.Empty);
            m_customText = m_storage.ReadString(StringTable.wa(757350089), string.Empty);
            m_extraNotes = m_storage.ReadString(StringTable.wa(757350097), string.Empty);
        }

        // An unknown or unparsable mode name falls back to Manual.
        if (!Enum.TryParse<SelectionMode>(m_storage.ReadString(StringTable.wa(757338339), SelectionMode.Manual.ToString()), true, out m_selectionMode))
            m_selectionMode = SelectionMode.Manual;

        m_skipFlag = m_storage.ReadBoolean(StringTable.wa(757338429));
        m_outputPath = m_storage.ReadString(StringTable.wa(757338395));
    }

    private void Save()
    {
        // The version written here is the same 8 that GetVersion returns; the template default for
        // this key is -1.
        m_storage.Write(StringTable.wa(757338611), 8);
        m_storage.Write(StringTable.wa(757338327), m_enabled);
        // WriteSections creates the numbered subsections and returns how many it wrote, and that
        // number is stored as the section count.
        m_storage.Write(StringTable.wa(757338140), WriteSections(m_sections));
        m_storage.Write(StringTable.wa(757338296), m_location != null ? m_location.ToString(StringTable.wa(757338279)) : string.Empty);
        m_storage.Write(StringTable.wa(757338309), (int)m_actionMode);
        m_storage.Write(StringTable.wa(757338167), m_alertFlag);
        m_storage.Write(StringTable.wa(757338207), m_repeatCount);

        // The extended flag and its five texts are written only when the flag is true.
        if (m_extendedEnabled)
        {
            m_storage.Write(StringTable.wa(757338287), m_extendedEnabled);
            m_storage.Write(StringTable.wa(757350039), m_description);
            m_storage.Write(StringTable.wa(757350049), m_notifyTitle);
            m_storage.Write(StringTable.wa(757350258), m_sectionName);
            m_storage.Write(StringTable.wa(757350089), m_customText);
            m_storage.Write(StringTable.wa(757350097), m_extraNotes);
        }

        m_storage.Write(StringTable.wa(757338339), m_selectionMode.ToString());
        m_storage.Write(StringTable.wa(757338126),
            ArrayEx.Concat<int>(StringTable.wa(757338363), m_accountTags?.Values?.Select(tag => tag.Id), true));
        m_storage.Write(StringTable.wa(757338429), m_skipFlag);
        m_storage.Write(StringTable.wa(757338395), m_outputPath);
    }

    // Вывод формы настройки.
    public DialogResult EditAction()
    {
        // The provider shows the editor for this object and returns the dialog result unchanged.
        return m_provider.ShowEditor(this);
    }

    // Функция выполнения.
    public void ExecuteAction(AlarmEvent eventPoint, string varString, AlarmEventArgs eventArgs)
    {
        // Both values come from the event arguments and may be null. The serializable data, or
        // null, is passed to Dispatch together with this settings object and the extra variables.
        IBosMonSerializable tagAddData = eventArgs.GetAdditionalData<IBosMonSerializable>();
        IVariablesCollection moreVars  = eventArgs.GetAdditionalData<IVariablesCollection>();

        if (tagAddData != null)
            m_provider.Dispatch(eventPoint, varString, this, moreVars, tagAddData);
        else
            m_provider.Dispatch(eventPoint, varString, this, moreVars, null);
    }

    #region Свойства и методы интерфейса IBosMonConfigurationTemplate.

    /// <summary>
    /// Boolean keys with their defaults: enabled defaults to true, and the alert and skip flags
    /// default to false.
    /// </summary>
    public TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[] {
                new TKeyVal<bool>(StringTable.wa(757338327), true),
                new TKeyVal<bool>(StringTable.wa(757338167), false),
                new TKeyVal<bool>(StringTable.wa(757338429), false)
            };
        }
    }

    public TKeyVal<int>[] IntVariables
    {
        get
        {
            // The section count defaults to 0 and the version to -1; the mode and repeat count
            // default to 0.
            return new TKeyVal<int>[] {
                new TKeyVal<int>(StringTable.wa(757338140), 0),
                new TKeyVal<int>(StringTable.wa(757338611), -1),
                new TKeyVal<int>(StringTable.wa(757338309), 0),
                new TKeyVal<int>(StringTable.wa(757338207), 0)
            };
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
            // Location, tag ids and output path default to empty, and the selection mode defaults
            // to the name of Manual.
            return new TKeyVal<string>[] {
                new TKeyVal<string>(StringTable.wa(757338296), string.Empty),
                new TKeyVal<string>(StringTable.wa(757338126), string.Empty),
                new TKeyVal<string>(StringTable.wa(757338339), SelectionMode.Manual.ToString()),
                new TKeyVal<string>(StringTable.wa(757338395), string.Empty)
            };
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get
        {
            // A negative stored count is treated as 0. One template entry per numbered subsection
            // is listed, so a stored count of 2 gives the names with suffixes 0 and 1.
            int count = m_storage.ReadInteger(StringTable.wa(757338140), 0);
            if (count < 0)
                count = 0;

            List<TKeyVal<bool>> vars = new List<TKeyVal<bool>>(count);

            for (int Num = 0; Num < count; Num++)
            {
                vars.Add(new TKeyVal<bool>(StringTable.wa(757338157) + Num.ToString(), true));
            }

            return vars.ToArray();
        }
    }

    #endregion

    #region Clone
    public object Clone()
    {
        // MemberwiseClone copies references, so the clone shares the section array and the tag
        // holder with this object. Clearing the storage makes the clone's setters change only its
        // own fields, so they write nothing to the original's storage.
        TagActionSettings action = (TagActionSettings)this.MemberwiseClone();
        action.m_storage = null;
        return action;
    }
    #endregion

    /// <summary>
    /// Unlike SetSections, this neither removes the storage of earlier sections nor suspends
    /// saving; it only numbers and adds the given sections and returns how many there were (0 for
    /// null).
    /// </summary>
    private int WriteSections(IEnumerable<AccountConfiguration> sections)
    {
        int index = 0;

        if (sections != null)
        {
            foreach (AccountConfiguration section in sections)
            {
                if (m_storage.SectionExists(StringTable.wa(757338157) + index.ToString()))
                    m_storage.RemoveSection(StringTable.wa(757338157) + index.ToString());

                section.Storage = m_storage.AddSection(StringTable.wa(757338157) + index.ToString());
                index++;
            }
        }

        return index;
    }

    public enum SelectionMode
    {
        Manual = 0,
        Tags = 1,
        /// <summary>
        /// Accounts has the same value as Manual, so both parse to the same mode, and ToString on
        /// that value can return either name.
        /// </summary>
        Accounts = Manual
    }
}

#endregion
