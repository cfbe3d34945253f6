/*
 * Holds one telegram action's settings (enabled flag, instance id and list position) backed by a
 * configuration storage. One constructor creates a new instance with a fresh unique id. The other
 * attaches existing storage and leaves the id at zero until ReadConfiguration loads it. Setters
 * update the field and pass the value on through WriteIfNotNull. WriteConfiguration writes all of
 * them plus the provider's computed action id, and ReadConfiguration checks that stored action id
 * first, refusing settings written for a different action.
 */
using BosMon.Prefs;
using TelegramsEvents.Actions;

internal sealed class ProfileSettings : BosMonConfiguration, TelegramsEvents.Prefs.IActionSettings, System.ICloneable
{
    private TelegramActionProvider m_Provider;
    private bool m_Enabled;
    private int m_Id;
    /// <summary>
    /// -1 means no position has been assigned; IntVariables declares the same default.
    /// </summary>
    private int m_Position = -1;

    public ProfileSettings(TelegramActionProvider provider)
    {
        m_Id = BosMon.Utils.Misc.CreateUID();
        m_Provider = provider;
    }

    public ProfileSettings(TelegramActionProvider provider, IBosMonConfigurationStorage storage) : base(storage)
    {
        m_Provider = provider;
    }

    public int GetPosition()
    {
        return m_Position;
    }

    public void SetPosition(int value)
    {
        m_Position = value;
        WriteIfNotNull(StringResources.Resolve(835311923), value);
    }

    public bool Enabled
    {
        get { return m_Enabled; }
        set
        {
            m_Enabled = value;
            WriteIfNotNull(StringResources.Resolve(835311874), value);
        }
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        // Rejects a stored record whose action id differs from
        // TelegramActionProvider.ComputeActionId, before any of this class's fields are
        // overwritten.
        if (Storage.ReadInteger(StringResources.Resolve(835311893)) != TelegramActionProvider.ComputeActionId())
        {
            throw new BosMon.Exceptions.BosMonInternalException();
        }
        m_Id = Storage.ReadInteger(StringResources.Resolve(835311900));
        m_Enabled = Storage.ReadBoolean(StringResources.Resolve(835311874));
        m_Position = Storage.ReadInteger(StringResources.Resolve(835311923));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Storage.Write(StringResources.Resolve(835311874), m_Enabled);
        Storage.Write(StringResources.Resolve(835311893), TelegramActionProvider.ComputeActionId());
        Storage.Write(StringResources.Resolve(835311900), m_Id);
        Storage.Write(StringResources.Resolve(835311923), m_Position);
    }

    /// <summary>
    /// Adds the enabled key with its default of true to the base list through Merge.
    /// </summary>
    public override TKeyVal<bool>[] BoolVariables
    {
        get
        {
            TKeyVal<bool>[] values = new TKeyVal<bool>[]
            {
                new TKeyVal<bool>(StringResources.Resolve(835311874), true)
            };
            return Merge(base.BoolVariables, values);
        }
    }

    /// <summary>
    /// Defaults are id 0, position -1 and the currently computed action id, merged into the base
    /// list.
    /// </summary>
    public override TKeyVal<int>[] IntVariables
    {
        get
        {
            TKeyVal<int>[] values = new TKeyVal<int>[]
            {
                new TKeyVal<int>(StringResources.Resolve(835311900), 0),
                new TKeyVal<int>(StringResources.Resolve(835311923), -1),
                new TKeyVal<int>(StringResources.Resolve(835311893), TelegramActionProvider.ComputeActionId())
            };
            return Merge(base.IntVariables, values);
        }
    }

    public string Name
    {
        get { return m_Provider.Name; }
    }

    public string Description
    {
        get { return StringResources.Resolve(835311972); }
    }

    public IActionProvider ActionProvider
    {
        get { return m_Provider; }
    }

    public int Id
    {
        get { return m_Id; }
    }

    public void SetInstanceId(int value)
    {
        m_Id = value;
        WriteIfNotNull(StringResources.Resolve(835311900), value);
    }

    /// <summary>
    /// MemberwiseClone makes a shallow copy, so the clone shares the same provider object.
    /// </summary>
    public object Clone()
    {
        return MemberwiseClone();
    }
}
