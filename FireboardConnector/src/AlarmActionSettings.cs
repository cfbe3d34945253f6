using System.Collections.Generic;
using BosMon.Exceptions;
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

/// <summary>
/// Base of the settings of both actions: the enabled flag and the action's text values, each under its own key.
/// </summary>
internal abstract class FireboardActionSettings : BosMonConfiguration, IActionSettings
{
    private const string KeyEnabled = "Enabled";

    private readonly IActionProvider m_provider;
    private readonly string[] m_keys;
    private Dictionary<string, string> m_values = new Dictionary<string, string>();
    private bool m_enabled = true;

    protected FireboardActionSettings(IActionProvider provider, IBosMonConfigurationStorage storage, params string[] keys)
    {
        m_provider = provider ?? throw new BosMonArgumentNullException();
        m_keys = keys;
        foreach (string key in keys)
            m_values[key] = string.Empty;
        LoadStorage(storage);
    }

    public bool Enabled { get => m_enabled; set { m_enabled = value; WriteIfNotNull(KeyEnabled, value); } }

    public IActionProvider ActionProvider => m_provider;

    public string Name => m_provider.Name;

    public string Description => m_provider.Description;

    public int Id { get; } = BosMon.Utils.Misc.CreateUID();

    protected string Get(string key) => m_values[key];

    protected void Set(string key, string value)
    {
        m_values[key] = value;
        WriteIfNotNull(key, value);
    }

    public object Clone()
    {
        FireboardActionSettings copy = (FireboardActionSettings)MemberwiseClone();
        copy.m_values = new Dictionary<string, string>(m_values);
        return copy;
    }

    public override void ReadConfiguration()
    {
        m_enabled = ReadBoolean(KeyEnabled, true);
        foreach (string key in m_keys)
            m_values[key] = ReadString(key, string.Empty);
    }

    public override void WriteConfiguration()
    {
        Write(KeyEnabled, m_enabled);
        foreach (string key in m_keys)
            Write(key, m_values[key]);
    }
}

/// <summary>
/// Settings of the "FireBoard" status action: the target (query) that the status post carries.
/// </summary>
internal sealed class AlarmActionSettings : FireboardActionSettings
{
    public AlarmActionSettings(ActionProvider provider, IBosMonConfigurationStorage storage = null) : base(provider, storage, "Target")
    {
    }

    public string GetTargetValue() => Get("Target");

    public void SetTargetValue(string value) => Set("Target", value);
}

/// <summary>
/// Settings of the licensed "Fireboard" alarm action: the account's API key and the call data sent with the alarm.
/// </summary>
internal sealed class AlarmActionSettings2 : FireboardActionSettings
{
    public AlarmActionSettings2(ActionProvider2 provider, IBosMonConfigurationStorage storage = null)
        : base(provider, storage, "ApiKey", "CallNumber", "AgencyId", "EntityKey", "CallerCode")
    {
    }

    public string GetApiKey() => Get("ApiKey");
    public void SetApiKey(string value) => Set("ApiKey", value);
    public string GetCallNumber() => Get("CallNumber");
    public void SetCallNumber(string value) => Set("CallNumber", value);
    public string GetAgencyId() => Get("AgencyId");
    public void SetAgencyId(string value) => Set("AgencyId", value);
    public string GetEntityKey() => Get("EntityKey");
    public void SetEntityKey(string value) => Set("EntityKey", value);
    public string GetCallerCode() => Get("CallerCode");
    public void SetCallerCode(string value) => Set("CallerCode", value);
}
