/*
 * Reads group lines from GRP_ADDR_READ responses. An ISSI line sets the group tag. A GC line with
 * a valid TSI adds a group to GroupsByName and to the TETRA region.
 */
using System.Linq;
using TetraInput.Models;

internal sealed class GroupMessage : GroupListBase
{
    public GroupMessage() : base(false)
    {
    }

    private string groupTag;
    public override string GetName()
    {
            return "GROUP_AND_REGION";
        }

    protected override string GetRequiredPrefix()
    {
            return "GRP_ADDR_READ";
        }
    public string GetGroupTag()
    {
        return groupTag;
    }
    private void SetGroupTag(string value)
    {
        groupTag = value;
    }
    public override string GetVersion()
    {
        return "GROUP_AND_REGION";
    }
    protected override OperationStatus ExecuteCommand(string response)
    {
        string[] fields = AtResponseBase.SplitCommaList(response);
        // A line without at least a keyword and one value is not claimed. Lines with unknown
        // keywords are still marked processed.
        if (fields.Length < 2) return MarkNotForMe();
        switch (fields[0])
        {
            case "ISSI":
                SetGroupTag(fields[1]);
                break;
            case "GC":
                if (GroupListBase.IsValidTsi(fields[1], out var tsi))
                {
                    // Rejoins the remaining fields so that commas inside the description survive
                    // the split; e.g. GC,100,Fire,North gives "Fire,North".
                    string description = string.Join(",", fields.Skip(2));
                    GroupAndRegion group = new("TETRA", tsi, description);
                    GroupsByName[tsi] = group;
                    RegionsByName["TETRA"].AddGroup(tsi, group);
                }
                break;
        }
        return MarkProcessed();
    }
}
