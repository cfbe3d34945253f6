using System.Collections.Generic;

/// <summary>
/// A talk group of the radio's group list: its GTSI, its name and the name of its region (folder).
/// </summary>
public sealed class GroupAndRegion
{
    public GroupAndRegion(string region, string gtsi, string name)
    {
        Region = region;
        Gtsi = gtsi;
        Name = name;
    }

    public string Region { get; }

    public string Gtsi { get; }

    public string Name { get; }
}

/// <summary>
/// A region (folder) of the radio's group list with its groups by GTSI.
/// </summary>
public sealed class RegionInfo
{
    private readonly Dictionary<string, GroupAndRegion> groups = new Dictionary<string, GroupAndRegion>();

    public RegionInfo(string name)
    {
        Name = name;
    }

    public string Name { get; }

    public IReadOnlyDictionary<string, GroupAndRegion> Groups => groups;

    /// <summary>A group added again under the same GTSI replaces the earlier one.</summary>
    public void AddGroup(string gtsi, GroupAndRegion group) => groups[gtsi] = group;
}
