/*
 * Holds the settings of one event source: its provider, alarm settings, account tags and event
 * source ids. Tags and ids are kept in memory and persisted through the base class as joined
 * strings under two fixed keys, with the tags stored through their Ids. ReadConfiguration parses
 * both keys back into int arrays. WriteConfiguration writes them together with the provider id,
 * and the two setters also write their value straight away through WriteIfNotNull.
 */
using System;
using System.Windows.Forms;
using BosMon.Exceptions;
using BosMon.Prefs;
using BosMon.UserManagement;
using BosMon.Utils;
using TelegramsEvents.EventSources;
using TelegramsEvents.Prefs;

internal sealed class TelegramsEventSourceConfiguration : BosMonConfiguration, IEventSourceSettings, ICloneable
{
    private ResponseEventSourceProvider eventSourceProvider;

    /// <summary>
    /// Stays null until ReadConfiguration or SetEventSourceIds assigns it.
    /// </summary>
    private int[] eventSourceIds;

    private IAlarmSettings alarmSettings;

    private LazyAccountTagsArray accounts = new LazyAccountTagsArray();

    /// <summary>
    /// Both arguments are required; a null for either throws BosMonArgumentNullException.
    /// </summary>
    public TelegramsEventSourceConfiguration(ResponseEventSourceProvider eventSourceProvider, IAlarmSettings alarmSettings)
    {
        if (eventSourceProvider == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.eventSourceProvider = eventSourceProvider;
        if (alarmSettings == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.alarmSettings = alarmSettings;
    }

    /// <summary>
    /// Same checks as the other constructor, with the storage passed on to the base class.
    /// </summary>
    public TelegramsEventSourceConfiguration(ResponseEventSourceProvider eventSourceProvider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) : base(storage)
    {
        if (eventSourceProvider == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.eventSourceProvider = eventSourceProvider;
        if (alarmSettings == null)
        {
            throw new BosMonArgumentNullException();
        }
        this.alarmSettings = alarmSettings;
    }

    public string Name
    {
        get
        {
            return "*{9|hxfv|d~v|c{w)v9{(\">";
        }
    }

    public string Description
    {
        get
        {
            return "*{9|hxfv|d~v|c{w)v9{(\">";
        }
    }

    public IEventSourceProvider EventSourceProvider
    {
        get
        {
            return this.eventSourceProvider;
        }
    }

    /// <summary>
    /// The provider's uid, so every instance reports the same Id; it is also persisted as
    /// "providerid".
    /// </summary>
    public int Id
    {
        get
        {
            return ResponseEventSourceProvider.ProviderUid;
        }
    }

    public IAlarmSettings AlarmSettings
    {
        get
        {
            return this.alarmSettings;
        }
        set
        {
            this.alarmSettings = value;
        }
    }

    public AccountTag[] GetAccountTags()
    {
        return this.accounts.Values;
    }

    public void SetAccountTags(AccountTag[] accesstags)
    {
        this.accounts.Values = accesstags;
        // Only the Ids of the tags are stored, and ReadConfiguration restores the tags from those
        // Ids.
        base.WriteIfNotNull("at/ckdzngk", ArrayEx.Concat(",+", this.accounts.Ids));
    }

    public int[] GetEventSourceIds()
    {
        return this.eventSourceIds;
    }

    public void SetEventSourceIds(int[] eventSourceIds)
    {
        this.eventSourceIds = eventSourceIds;
        base.WriteIfNotNull("prioritettler", ArrayEx.Concat(",+", eventSourceIds));
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // The keys read here must match the ones written by the setters and by WriteConfiguration.
        this.accounts.Ids = ArrayEx.ExplodeInt(',', base.ReadString("at/ckdzngk"));
        this.eventSourceIds = ArrayEx.ExplodeInt(',', base.ReadString("prioritettler"));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        // The provider id goes through Storage directly, unlike the two lists below.
        this.Storage.Write("providerid", this.Id);
        base.Write("at/ckdzngk", ArrayEx.Concat(",+", this.accounts.Ids));
        base.Write("prioritettler", ArrayEx.Concat(",+", this.eventSourceIds));
    }

    public DialogResult EditEventSource()
    {
        return this.eventSourceProvider.EditEventSource(this);
    }

    /// <summary>
    /// The clone shares the same provider and alarm settings instances with this object.
    /// </summary>
    public object Clone()
    {
        return new TelegramsEventSourceConfiguration(this.eventSourceProvider, this.alarmSettings);
    }

    /// <summary>
    /// Adds providerid to the variables declared by the base class.
    /// </summary>
    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            TKeyVal<int>[] value = new TKeyVal<int>[]
            {
                new TKeyVal<int>("providerid", this.Id)
            };
            return base.Merge(base.IntVariables, value);
        }
    }

    /// <summary>
    /// Declares the two list keys with empty defaults and, unlike IntVariables, merges nothing from
    /// the base class.
    /// </summary>
    public override TKeyVal<string>[] StringVariables
    {
        get
        {
            return new TKeyVal<string>[]
            {
                new TKeyVal<string>("at/ckdzngk", string.Empty),
                new TKeyVal<string>("prioritettler", string.Empty)
            };
        }
    }
}
