/*
 * Holds the settings for one message action: an enabled flag, a non-negative repeat count, a
 * message string and a silent flag. An instance is either detached, keeping values only in its
 * fields, or bound to an IBosMonConfigurationStorage, in which case every setter writes its value
 * through to the storage at once. The Storage setter binds an instance and writes every value in
 * one pass. The *Variables properties describe the keys and their defaults to the configuration
 * template.
 */
using System;
using System.Text;
using TelegramsEvents.Actions;
using BosMon.Prefs;
using TelegramsEvents.Prefs;

sealed class ActionSettingsModel : TelegramsEvents.Prefs.ActionSettings, TelegramsEvents.Prefs.IActionSettings, BosMon.Prefs.IBosMonConfigurationTemplate, ICloneable
{
    private bool enabled = true;
    private IBosMonConfigurationStorage sett;
    /// <summary>
    /// The fields are named differently from what they hold: notificationDelay backs the repeat
    /// count, from backs the message, and queueMessage backs the silent flag.
    /// </summary>
    private int notificationDelay = 0;
    private MessageActionProvider actionProvider;
    private string from = string.Empty;
    private bool queueMessage = true;
    
    /// <summary>
    /// Detached instance: it starts with the field initializers (enabled, repeat count 0, empty
    /// message, silent true) and writes nothing until Storage is assigned.
    /// </summary>
    public ActionSettingsModel(MessageActionProvider a) : 
        base(StringResolver.GetString(-1844670095), null)
    {
        if (a == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.actionProvider = a;
        this.sett = null;
    }

    /// <summary>
    /// Bound instance: ApplyTemplate receives this object, so it can use the key and default arrays
    /// below, before ReadSettings loads the stored values over the field initializers.
    /// </summary>
    public ActionSettingsModel(MessageActionProvider a, IBosMonConfigurationStorage storage) : 
        base(StringResolver.GetString(-1844670095), null)
    {
        if (storage == null || a == null)
            throw new BosMon.Exceptions.BosMonArgumentNullException();

        this.actionProvider = a;
        this.sett = storage;
        this.sett.ApplyTemplate(this);
        this.ReadSettings();
    }

    #region IActionSettings Members

    public TelegramsEvents.Actions.IActionProvider ActionProvider
    {
        get { return this.actionProvider; }
    }

    #endregion

    #region ICloneable Members

    /// <summary>
    /// Removes the storage from the copy so that its setters only change the copy and never write
    /// into the storage the original is bound to.
    /// </summary>
    public object Clone()
    {
        ActionSettingsModel ret = (ActionSettingsModel)this.MemberwiseClone();
        ret.sett = null;
        return ret;
    }

    #endregion

    /// <summary>
    /// The same value 3 is written under keyActionProvider by WriteSettings.
    /// </summary>
    public int GetSchemaVersion() { return 3; }

    #region IBosMonConfigurationTemplate Members

    public IBosMonConfigurationStorage Storage
    {
        get { return this.sett; }
        // Assigning null only detaches the instance. A non-null value receives the current field
        // values at once, so it mirrors the object from that point on.
        set { 
            this.sett = value;
            if (value != null)
                this.WriteSettings();
        }
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set 
        { 
            this.enabled = value;
            if (this.sett != null)
                this.sett.Write(keyActive, value);
        }
    }

    public int GetRepeatCount() { return this.notificationDelay; }

    public void SetRepeatCount(int value)
    {
        // A negative value throws before anything changes, so neither the field nor the storage is
        // touched.
        if (value < 0) throw new BosMon.Exceptions.BosMonArgumentException();
        this.notificationDelay = value;
        if (this.sett != null)
            this.sett.Write(keyTimeout, value);
    }

    public string GetMessage() { return this.from; }

    public void SetMessage(string value)
    {
        this.from = value; 
        if (this.sett != null)
            this.sett.Write (keyFrom, value);
    }

    public bool IsSilent() { return this.queueMessage; }

    public void SetSilent(bool value) 
    { 
        this.queueMessage = value;
        if (this.sett != null)
            this.sett.Write(keyQueue, value);
    }

    /// <summary>
    /// Считывает настройки.
    /// </summary>
    private void ReadSettings()
    {
        this.enabled = this.sett.ReadBoolean(keyActive);
        this.notificationDelay = this.sett.ReadInteger(keyTimeout);
        this.queueMessage = this.sett.ReadBoolean(keyQueue);
        this.from = this.sett.ReadString(keyFrom);
        // A negative stored value is clamped to 0 here, so a loaded instance keeps the same
        // non-negative rule that SetRepeatCount enforces.
        if (this.notificationDelay < 0) this.notificationDelay = 0;
    }

    /// <summary>
    /// Сохраняет настройки.
    /// </summary>
    private void WriteSettings()
    {
        // Writes the constant 3 rather than an id taken from actionProvider. This matches
        // GetSchemaVersion.
        this.sett.Write(keyActionProvider, 3);
        this.sett.Write(keyActive, this.enabled);
        this.sett.Write(keyTimeout, this.notificationDelay);
        this.sett.Write(keyQueue, this.queueMessage);
        this.sett.Write(keyFrom, this.from);
    }

    static readonly string keyActionProvider = StringResolver.GetString(-1844668745);
    static readonly string keyActive = StringResolver.GetString(-1844668988);
    static readonly string keyQueue = StringResolver.GetString(-1844670152);
    static readonly string keyTimeout = StringResolver.GetString(-1844670181);
    static readonly string keyFrom = StringResolver.GetString(-1844670197);


    /// <summary>
    /// Template defaults for a fresh storage: active is true and queue is false, so a newly stored
    /// action is enabled and not silent.
    /// </summary>
    public BosMon.Prefs.TKeyVal<bool>[] BoolVariables
    {
        get
        {
            return new TKeyVal<bool>[]
            {
                new TKeyVal <bool>(keyActive, true),
                new TKeyVal <bool>(keyQueue, false),
            };
        }
    }

    public BosMon.Prefs.TKeyVal<int>[] IntVariables
    {
        get
        {
            return new TKeyVal<int>[]
            {
                new TKeyVal <int>(keyActionProvider, -1),
                new TKeyVal <int>(keyTimeout, 0),
            };
        }
    }

    /// <summary>
    /// This action has no long values and no subsections, so LongVariables and Sections both return
    /// null.
    /// </summary>
    public BosMon.Prefs.TKeyVal<long>[] LongVariables
    {
        get 
        {
            return null;
        }
    }

    public BosMon.Prefs.TKeyVal<string>[] StringVariables
    {
        get 
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string> (keyFrom, string.Empty)
            };
        }
    }

    public BosMon.Prefs.TKeyVal<bool>[] Sections
    {
        get 
        {
            return null;
        }
    }

    #endregion
}
