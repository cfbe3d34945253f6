/*
 * Base class for one action's stored settings. Each instance gets a fresh id from CreateUID and
 * keeps the action provider and alarm settings it was built with. On write it stores the
 * provider's ActionId after the base configuration data, and IntVariables adds that key with a
 * default of -1 to the base defaults.
 */
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal abstract class ActionSettingsBase : BosMonConfiguration
{
    private int m_id;

    private string m_name;

    private string m_description;

    private IAlarmSettings m_alarmSettings;

    private IActionProvider m_actionProvider;

    /// <summary>
    /// Only this constructor hands the storage to the base configuration; the other two use the
    /// base parameterless constructor.
    /// </summary>
    public ActionSettingsBase(string name, IActionProvider actionProvider, IAlarmSettings alarmSettings, IBosMonConfigurationStorage storage) : base(storage)
    {
        m_id = BosMon.Utils.Misc.CreateUID();

        m_actionProvider = actionProvider;

        m_name = name;
        m_alarmSettings = alarmSettings;
    }

    public ActionSettingsBase(string name, IActionProvider actionProvider, IAlarmSettings alarmSettings)
    {
        m_id = BosMon.Utils.Misc.CreateUID();

        m_actionProvider = actionProvider;

        m_name = name;
        m_alarmSettings = alarmSettings;

    }

    /// <summary>
    /// No name is taken here, so Name returns null unless a subclass overrides it.
    /// </summary>
    public ActionSettingsBase(IActionProvider actionProvider, IAlarmSettings alarmSettings)
    {
        m_id = BosMon.Utils.Misc.CreateUID();

        m_actionProvider = actionProvider;
        m_alarmSettings = alarmSettings;
    }

    public virtual string Name
    {
        get { return m_name; }
    }

    private void SetName(string name)
    {
        m_name = name;
    }

    public virtual string Description
    {
        get { return m_description; }
    }

    private void SetDescription(string description)
    {
        m_description = description;
    }

    public virtual int Id
    {
        get
        {
            return m_id;
        }
    }

    public virtual int GetProviderActionId()
    {
        return m_actionProvider.ActionId;
    }

    public virtual IAlarmSettings GetAlarmSettings()
    {
        return m_alarmSettings;
    }

    public virtual IActionProvider ActionProvider
    {
        get { return m_actionProvider; }
    }

    /// <summary>
    /// The id is read from the provider at write time rather than from a stored field.
    /// </summary>
    public override void WriteConfiguration()
    {
        base.WriteConfiguration();

        Write(StringResolver.GetString(-1844668745), GetProviderActionId());
    }

    /// <summary>
    /// Merge combines the base defaults with this class's own entry, so -1 is the default for the
    /// provider-id key.
    /// </summary>
    public override TKeyVal<int>[] IntVariables
    {
        get { return Merge(base.IntVariables, new TKeyVal<int>[] { new TKeyVal<int>(StringResolver.GetString(-1844668745), -1) }); }
    }
}
