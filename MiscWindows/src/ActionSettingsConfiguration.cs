/*
 * Keeps an alarm action's enabled flag, selected index, mode, text and configuration id in fields
 * and mirrors them to configuration storage. Each setter updates its field, then hands the value
 * to WriteIfNotNull under the storage key that ReadConfiguration and WriteConfiguration use for
 * that field. The variable lists declare these keys with their defaults on top of the base
 * configuration's lists.
 */
using System;
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TelegramsEvents.Prefs;

internal sealed partial class ActionSettingsConfiguration : BosMonConfiguration, IActionSettings, ICloneable
{
    /// <summary>
    /// Name and ActionProvider come from this provider, so every clone points at the same provider
    /// object.
    /// </summary>
    private AlarmActionProvider2 provider;
    bool enabled;
    int id;
    ActionMode mode;
    /// <summary>
    /// Starts at -1, the same value the int defaults give this key.
    /// </summary>
    int selectedIndex = -1;
    string text = string.Empty;

    public ActionSettingsConfiguration(AlarmActionProvider2 provider)
    {
        this.provider = provider; 
    }

    public ActionSettingsConfiguration(AlarmActionProvider2 provider, IBosMonConfigurationStorage storage) : base(storage)
    { this.provider = provider; }

    public int GetSelectedIndex() => selectedIndex;

    public void SetSelectedIndex(int value)
    {
        selectedIndex = value;
        WriteIfNotNull(StringResources.aum(835311923), value);
    }

    public bool Enabled
    {
        get => enabled;
        set
        {
            enabled = value;
            WriteIfNotNull(StringResources.aum(835311874), value);
        }
    }

    public ActionMode GetMode() => mode;

    public void SetMode(ActionMode value)
    {
        mode = value;
        WriteIfNotNull(StringResources.aum(835312563), (int)value);
    }

    public string GetText() => text;

    public void SetText(string value)
    {
        text = value;
        WriteIfNotNull(StringResources.aum(835312524), value);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        enabled = Storage.ReadBoolean(StringResources.aum(835311874));
        selectedIndex = Storage.ReadInteger(StringResources.aum(835311923));
        int status = Storage.ReadInteger(StringResources.aum(835312563));
        // Only stored values 0 to 4 are cast to ActionMode; any other value, such as 7, leaves
        // mode as it was before the read.
        if (status >= 0 && status <= 4)
            mode = (ActionMode)status;
        text = Storage.ReadString(StringResources.aum(835312524));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        Storage.Write(StringResources.aum(835311923), selectedIndex);
        Storage.Write(StringResources.aum(835311874), enabled);
        Storage.Write(StringResources.aum(835312563), (int)mode);
        Storage.Write(StringResources.aum(835312524), text);
    }

    public override TKeyVal<bool>[] BoolVariables => Merge(base.BoolVariables, new TKeyVal<bool>[] {
        new TKeyVal<bool>(StringResources.aum(835311874), true)             
    });

    /// <summary>
    /// The last entry's default is whatever AlarmActionProvider2.GetActionId() returns each time
    /// this property is read.
    /// </summary>
    public override TKeyVal<int>[] IntVariables => Merge(base.IntVariables, new TKeyVal<int>[] {
        new TKeyVal<int>(StringResources.aum(835311900), 0),
        new TKeyVal<int>(StringResources.aum(835311923), -1),
        new TKeyVal<int>(StringResources.aum(835312563), 0),
        new TKeyVal<int>(StringResources.aum(835311893), AlarmActionProvider2.GetActionId())
    });

    public override TKeyVal<string>[] StringVariables => Merge(base.StringVariables, new TKeyVal<string>[] {
        new TKeyVal<string>(StringResources.aum(835312524), string.Empty)         
    });

    public string Name => provider.Name;

    public string Description => StringResources.aum(835311972);

    public IActionProvider ActionProvider => provider;

    public int Id => id;

    /// <summary>
    /// Writes under the key whose int default is 0.
    /// </summary>
    public void SetConfigId(int id) { this.id = id; WriteIfNotNull(StringResources.aum(835311900), id); }

    /// <summary>
    /// MemberwiseClone is shallow, so the clone shares the provider and the storage reference with
    /// this instance.
    /// </summary>
    public object Clone() => MemberwiseClone();
}
