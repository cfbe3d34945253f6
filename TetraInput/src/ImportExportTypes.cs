/*
 * Command processors for two AT responses. ItsiInfo splits a TSI string into its ISSI and MCC-MNC
 * parts. ItemList collects talk-group entries into a list, which GetItems returns only after
 * Connect succeeds. Both report completion through MarkProcessed after parsing.
 */
using System.Collections.Generic;
using System.Linq;
using BosMon.Utils;
using BosMon.Exceptions;
using TetraInput.Models;
using TetraInput.Utils;

internal sealed class ItsiInfo : CommandProcessorBase, IDeviceItsi, IATBase
{
    private string issi, mccMnc;

    public string Issi => issi;

    private void SetIssi(string value) => issi = value;

    /// <summary>
    /// MCC-MNC
    /// </summary>
    public string MccMnc => mccMnc;

    private void SetMcMnc(string value) => mccMnc = value;

    protected override string GetRequiredPrefix() => string.Empty;

    protected override OperationStatus ExecuteCommand(string fullStr)
    {
        // The split results are stored only through the private setters, so Issi and MccMnc change
        // only when a response is executed.
        TsiUtils.SplitTsi(fullStr, out string issi, out string mccmnc);
        SetMcMnc(mccmnc);
        SetIssi(issi);

        return MarkProcessed();
    }

    public override string GetName() => "Item";

    public override string GetVersion() => "Группа абонентов";

    public override string ToString()
    {
        if (string.IsNullOrEmpty(Issi)) return "Устройство"; 

        return "Устройство " + Issi;
    }
}

internal sealed class ItemList : CommandProcessorBase
{
    private List<TetraGroup> _list = new List<TetraGroup>();

    public ItemList() : base (false) { }

    public override string GetName() => "ItemList";

    protected override string GetRequiredPrefix() => "ItemList";

    public override string GetVersion() => "Группа абонентов";

    public IReadOnlyList<TetraGroup> GetItems()
    {
        // A failed Connect yields null rather than an empty list, so callers must check for null.
        if (this.Connect() != OperationStatus.Success)
        {
            return null;
        }

        return _list;
    }

    protected override OperationStatus ExecuteCommand(string fullStr)
    {
        AtResponseBase.ParseGroupEntries(fullStr, _list);
        return MarkProcessed();
    }

    public override string ToString()
    {
        var array = _list.ToArray();
        if (array.Length == 0) return base.ToString();

        // Joins the Gssi values with " ;". For example, groups 1001 and 1002 give "ItemList: 1001
        // ;1002".
        return GetName() + ": " + string.Join(" ;", array.Select(z => z.Gssi)); 
    }
}
