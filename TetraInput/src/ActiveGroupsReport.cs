using System.Collections.Generic;

/// <summary>
/// Report of the groups the terminal has active now ("type,GSSI" pairs, as <see cref="ItemList"/> reads them).
/// </summary>
internal sealed class ActiveGroupsReport : BaseMessageHandler
{
    private readonly List<TetraGroup> groups = new List<TetraGroup>();

    public IReadOnlyList<TetraGroup> GetGroups() => groups;

    public override string GetResponsePrefix() => "ActiveGroups";

    protected override string GetQueryCommand() => StringTable.GetString2(444649953);

    protected override OperationStatus ParseText(string text)
    {
        AtResponseBase.ParseGroupEntries(text, groups);
        return FinishWith(false);
    }
}
