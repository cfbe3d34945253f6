/*
 * Holds the saved settings of one Tetra alarm action: id, enabled flag, level, label and operation
 * mode. Each setter updates its field and also passes the value to WriteIfNotNull under the same
 * key that ReadConfiguration and WriteConfiguration use. ReadConfiguration loads every field from
 * Storage after the base class reads its own values. WriteConfiguration saves them the same way
 * and adds the provider's action id. The three *Variables overrides pair each key with its default
 * value and merge these lists with the base lists.
 */
using System;
using BosMon.Prefs;
using TelegramsEvents.Actions;
using TetraInput.Models;

internal sealed class SdsActionSettings : BosMonConfiguration, TelegramsEvents.Prefs.IActionSettings, ICloneable
{
    private int id;

    private bool enabled;

    private int level;

    private string label;

    private OPERATION_MODE operationMode;

    /// <summary>
    /// Both constructors require a provider and throw BosMonArgumentNullException for null, so
    /// ActionProvider never returns null.
    /// </summary>
    private TetraAlarmActionProvider actionProvider;

    public SdsActionSettings(TetraAlarmActionProvider provider, IBosMonConfigurationStorage storage)
        : base(storage)
    {
        actionProvider = provider ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringLookup.dp(-1218285688));
    }

    public SdsActionSettings(TetraAlarmActionProvider provider)
    {
        actionProvider = provider ?? throw new BosMon.Exceptions.BosMonArgumentNullException(StringLookup.dp(-1218285688));
    }

    public int Id => id;

    public void SetId(int value)
    {
        id = value;
        WriteIfNotNull(StringLookup.dp(-1218285645), value);
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
            WriteIfNotNull(StringLookup.dp(-1218285654), value);
        }
    }

    public int GetLevel()
    {
        return level;
    }

    public void SetLevel(int value)
    {
        level = value;
        WriteIfNotNull(StringLookup.dp(-1218285660), value);
    }

    public string GetLabel()
    {
        return label;
    }

    public void SetLabel(string value)
    {
        label = value;
        WriteIfNotNull(StringLookup.dp(-1218285611), value);
    }

    public OPERATION_MODE GetOperationMode()
    {
        return operationMode;
    }

    public void SetOperationMode(OPERATION_MODE value)
    {
        operationMode = value;
        // The mode is written as an int here and in WriteConfiguration, and ReadConfiguration
        // converts it back with ReadEnum.
        WriteIfNotNull(StringLookup.dp(-1218285631), (int)value);
    }

    public override void ReadConfiguration()
    {
        base.ReadConfiguration();
        id = ReadInteger(StringLookup.dp(-1218285645));
        level = Storage.ReadInteger(StringLookup.dp(-1218285660));
        enabled = Storage.ReadBoolean(StringLookup.dp(-1218285654));
        label = Storage.ReadString(StringLookup.dp(-1218285611));
        operationMode = Storage.ReadEnum<OPERATION_MODE>(StringLookup.dp(-1218285631));
    }

    public override void WriteConfiguration()
    {
        base.WriteConfiguration();
        // The provider's action id is stored with the entry but is never read back into a field;
        // its default is listed in IntVariables.
        Storage.Write(StringLookup.dp(-1218285570), TetraAlarmActionProvider.GetActionId());
        Storage.Write(StringLookup.dp(-1218285645), id);
        Storage.Write(StringLookup.dp(-1218285660), level);
        Storage.Write(StringLookup.dp(-1218285654), enabled);
        Storage.Write(StringLookup.dp(-1218285611), label);
        Storage.Write(StringLookup.dp(-1218285631), (int)operationMode);
    }

    /// <summary>
    /// MemberwiseClone copies the Storage reference, so clearing it keeps the copy from sharing the
    /// original's storage object; the provider reference is still shared.
    /// </summary>
    public object Clone()
    {
        var obj = (SdsActionSettings)MemberwiseClone();
        obj.Storage = null;
        return obj;
    }

    /// <summary>
    /// The label defaults to an empty string.
    /// </summary>
    public override TKeyVal<string>[] StringVariables => Merge(new TKeyVal<string>[1]
    {
        new TKeyVal<string>(StringLookup.dp(-1218285611), string.Empty)
    }, base.StringVariables);

    /// <summary>
    /// A new action defaults to enabled.
    /// </summary>
    public override TKeyVal<bool>[] BoolVariables => Merge(new TKeyVal<bool>[1]
    {
        new TKeyVal<bool>(StringLookup.dp(-1218285654), true)
    }, base.BoolVariables);

    /// <summary>
    /// The action id defaults to the provider's id, and id, level and operation mode default to 0.
    /// </summary>
    public override TKeyVal<int>[] IntVariables => Merge(new TKeyVal<int>[4]
    {
        new TKeyVal<int>(StringLookup.dp(-1218285570), TetraAlarmActionProvider.GetActionId()),
        new TKeyVal<int>(StringLookup.dp(-1218285645), 0),
        new TKeyVal<int>(StringLookup.dp(-1218285660), 0),
        new TKeyVal<int>(StringLookup.dp(-1218285631), 0)
    }, base.IntVariables);

    /// <summary>
    /// Name and Description return the same lookup string.
    /// </summary>
    public string Name => StringLookup.dp(-1218285585);

    public string Description => StringLookup.dp(-1218285585);

    public IActionProvider ActionProvider => actionProvider;
}
