/*
 * Holds the settings for one alarm action: a title, a description, a priority, an enabled flag and
 * an array of PluginConfiguration triggers. The object can be detached or bound to an
 * IBosMonConfigurationStorage. Scalar values are stored under fixed keys. Each trigger gets its
 * own subsection, named keyTriggerSectionPrefix plus its index, and keyTriggerCnt records how many
 * subsections there are. Setters update the field first and then pass the value on for storage.
 * WriteSettings and SetSections rebuild the trigger subsections from index 0 every time they run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TelegramsEvents.Actions;
using BosMon.Prefs;
using TelegramsEvents.Prefs;

sealed class AlarmSource : TelegramsEvents.Prefs.ActionSettings, TelegramsEvents.Prefs.IActionSettings, 
        BosMon.Prefs.IBosMonConfigurationTemplate, ICloneable
{
    private EmailActionProvider actionProvider;
    private IBosMonConfigurationStorage sett;
    /// <summary>
    /// Stays null until ReadSettings or SetSections assigns it. Name uses the null state to choose
    /// its text.
    /// </summary>
    private PluginConfiguration[] _triggers = null;
    /// <summary>
    /// The getter and setter names differ from the fields: configPath is the title, ntfPath is the
    /// description, and notificationDelay is the priority.
    /// </summary>
    private int notificationDelay = 0;

    private bool enabled = true;
    private string configPath = string.Empty;
    private string ntfPath = string.Empty;

    private IAlarmSettings _settings;

    /// <summary>
    /// Detached instance: it writes nothing until Storage is assigned. Because _triggers stays null
    /// here, Name returns its no-trigger text.
    /// </summary>
    public AlarmSource (EmailActionProvider provider, IAlarmSettings settings) : 
        base(StringResolver.GetString(-1844669636), settings)
    {
        if (provider == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.actionProvider = provider;
        this.sett = null;
    }

    /// <summary>
    /// ApplyTemplate receives this object before ReadSettings, and ReadSettings then fills every
    /// field, including the trigger array.
    /// </summary>
    public AlarmSource(EmailActionProvider provider, IAlarmSettings settings, IBosMonConfigurationStorage storage) :
        base(StringResolver.GetString(-1844669636), settings)
    {
        if (storage == null || provider == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.actionProvider = provider;
        this.sett = storage;            
        this.sett.ApplyTemplate(this);
        this.ReadSettings();
    }

    /// <summary>
    /// Считывает настройки.
    /// </summary>
    private void ReadSettings()
    {
        this.configPath = this.sett.ReadString(KeyConfigPath);
        this.ntfPath = this.sett.ReadString(KeyNtfPath);
        this.enabled = this.sett.ReadBoolean (KeyEnabled);
        this.notificationDelay = this.sett.ReadInteger (KeyDelay);

        // The count sets the capacity of the list. A negative stored count makes the List
        // constructor throw ArgumentOutOfRangeException, and that exception escapes from the
        // constructor.
        int trigCount = this.sett.ReadInteger(keyTriggerCnt);
        List<PluginConfiguration> trigs = new List<PluginConfiguration>(trigCount);
        for (int i = 0; i < trigCount; i++)
        {
            // A trigger whose section fails to load is logged and skipped, so the array can be
            // shorter than the stored count. For example, with a count of 3 and a failure in
            // section 1, the array holds the triggers from sections 0 and 2, in that order.
            try
            {
                PluginConfiguration tr = new PluginConfiguration(this.sett.GetSection(keyTriggerSectionPrefix + i.ToString()));
                trigs.Add(tr);
            }
            catch (System.Exception ex)
            {
                BosMon.Log.BosMonLog.WriteLine(BosMon.Log.LogSeverity.Error, StringResolver.GetString(-1844669467), StringResolver.GetString(-1844669571), StringResolver.GetString(-1844669551) + ex.Message);
            }
        }
        this._triggers = trigs.ToArray();
    }

    /// <summary>
    /// Сохраняет настройки провайдера действий.
    /// </summary>
    private void WriteSettings()
    {
        // i counts the triggers written, so the stored count is 0 when _triggers is null.
        int i = 0;
        this.sett.Write(KeyConfigPath, this.configPath);
        this.sett.Write(KeyNtfPath, this.ntfPath);
        this.sett.Write(keyActionProvider, this.actionProvider.ActionId);
        this.sett.Write(KeyEnabled, this.enabled);
        this.sett.Write(KeyDelay, this.notificationDelay);
        if (this._triggers != null)
        {
            foreach (PluginConfiguration trig in this._triggers)
            {
                // An old section at the same index is removed first, so each trigger gets an empty
                // section. Assigning trig.Storage then writes the trigger's values into it.
                if (this.sett.SectionExists(keyTriggerSectionPrefix + i.ToString()))
                    this.sett.RemoveSection(keyTriggerSectionPrefix + i.ToString());

                trig.Storage = this.sett.AddSection(keyTriggerSectionPrefix + i.ToString());
                i++;
            }
        }
        // The stored count matches the number of sections just written, which is the length that
        // ReadSettings and Sections will read back.
        this.sett.Write(keyTriggerCnt, i);
    }
    #region Ключи настроек.
    // Ключи.
    static readonly string KeyEnabled = StringResolver.GetString(-1844668988);
    static readonly string KeyDelay = StringResolver.GetString(-1844669478);
    static readonly string KeyConfigPath = StringResolver.GetString(-1844663859);
    static readonly string KeyNtfPath = StringResolver.GetString(-1844669656);
    static readonly string keyActionProvider = StringResolver.GetString(-1844668745);
    static readonly string keyTriggerCnt = StringResolver.GetString(-1844669498);
    static readonly string keyTriggerSectionPrefix = StringResolver.GetString(-1844669452);

    #endregion

    public IBosMonConfigurationStorage Storage
    {
        get { return this.sett; }
        set 
        {
            // Assigning null only detaches the object. A non-null storage receives every scalar
            // value plus a rewritten set of trigger sections.
            this.sett = value;            
            if (value != null)
                this.WriteSettings();
        }
    }

    public string GetTitle() { return this.configPath; }

    /// <summary>
    /// Each setter updates its field first and then hands the value to WriteIfNotNull together with
    /// the current storage, which is null while the object is detached.
    /// </summary>
    public void SetTitle(string value)
    {
        this.configPath = value; 
        BosMonConfigurationTools.WriteIfNotNull(this.sett, KeyConfigPath, value);
    }

    public int GetPriority() { return this.notificationDelay; }

    public void SetPriority(int value)
    {
        this.notificationDelay = value; 
        BosMonConfigurationTools.WriteIfNotNull(this.sett, KeyDelay, value);
    }

    public string GetDescription() { return this.ntfPath; }

    public void SetDescription(string value)
    {
        this.ntfPath = value;
        BosMonConfigurationTools.WriteIfNotNull(this.sett, KeyNtfPath, value);
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set 
        { 
            this.enabled = value;
            BosMonConfigurationTools.WriteIfNotNull(this.sett, KeyEnabled, value);
        }
    }

    public PluginConfiguration[] GetSections() { return this._triggers; }

    /// <summary>
    /// Replaces the whole trigger array. While bound, the old triggers' sections are removed and
    /// the new triggers are written into sections numbered from 0, with the count updated to match.
    /// </summary>
    public void SetSections(PluginConfiguration[] value)
    {
        PluginConfiguration[] triggers;
        int i = 0;
        if (this.sett != null)
        {
            // Saving is suspended for the whole rebuild. ResumeSave sits in finally, so saving
            // resumes even if removing or adding a section throws.
            this.sett.SuspendSave();
            try
            {
                if (this._triggers != null)
                {
                    triggers = this._triggers;
                    foreach (PluginConfiguration trigger in triggers)
                    {
                        // Old sections are removed through each trigger's own Storage reference,
                        // not by index name. After that, the index-named check below clears any
                        // section still left at each slot.
                        this.sett.RemoveSection (trigger.Storage);
                    }
                }
                this._triggers = value;
                if (this._triggers != null)
                {
                    triggers = this._triggers;
                    foreach (PluginConfiguration trigger in triggers)
                    {
                        if (this.sett.SectionExists(keyTriggerSectionPrefix + i.ToString()))
                            this.sett.RemoveSection(keyTriggerSectionPrefix + i.ToString());
                        trigger.Storage = this.sett.AddSection(keyTriggerSectionPrefix + i.ToString());
                        i++;
                    }
                }
                this.sett.Write(keyTriggerCnt, i);
            }
            finally
            {
                this.sett.ResumeSave();
            }
        }
        else
            this._triggers = value;
    }

    public override string Name
    {
        get 
        {
            // The text is built from two resolved strings around the trigger count, so an empty
            // array gives a count of 0. A null array gives a separate fixed string.
            if (this._triggers != null)
            {
                int triggerCounter = this._triggers.Length;
                return StringResolver.GetString(-1844669518) + triggerCounter.ToString() + StringResolver.GetString(-1844669863);
            }
            else
                return StringResolver.GetString(-1844669880);
        }
    }

    public TKeyVal<bool>[] BoolVariables
    {
        get 
        {
            return new TKeyVal<bool>[]
        {
            new TKeyVal<bool>(KeyEnabled, true)
        };
        }
    }

    /// <summary>
    /// The default for the provider key is the provider's own ActionId, the same value that
    /// WriteSettings stores under that key.
    /// </summary>
    public TKeyVal<int>[] IntVariables
    {
        get 
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal<int>(keyTriggerCnt, 0),
                new TKeyVal<int>(keyActionProvider, this.actionProvider.ActionId),
                new TKeyVal<int>(KeyDelay, 0)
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
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>(KeyConfigPath, StringResolver.GetString(-1844669852)),
                new TKeyVal<string>(KeyNtfPath, StringResolver.GetString(-1844669932))
            };
        }
    }

    public TKeyVal<bool>[] Sections
    {
        get 
        {
            // Reads the count straight from storage, so this property needs a bound instance. A
            // negative count is treated as 0. It returns one required-section entry per index,
            // from 0 to count minus 1.
            int cnt = this.sett.ReadInteger(keyTriggerCnt, 0);
            if (cnt < 0) cnt = 0;
            List<TKeyVal<bool>> lst = new List<TKeyVal<bool>>(cnt);
            for (int i = 0; i < cnt; i++)
            {
                lst.Add(new TKeyVal<bool>(keyTriggerSectionPrefix + i.ToString(), true));
            }
            return lst.ToArray();
        }
    }

    #region IActionSettings Members


    public TelegramsEvents.Actions.IActionProvider ActionProvider
    {
        get { return this.actionProvider; }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// The copy is shallow: it shares the storage and the trigger array with the original, so its
    /// setters write into the same storage.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }

    #endregion
}
