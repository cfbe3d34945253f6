using System.Collections.Generic;

/// <summary>
/// A warning cell (an area of the feed): its nine-character code, its name and its region.
/// </summary>
internal sealed class CellInfo
{
	public CellInfo(string id, ConfigCategory category, string name)
	{
		Id = id;
		Category = category;
		Name = name;
	}

	public string Id { get; }
	public ConfigCategory Category { get; }
	public string Name { get; }
	/// <summary>The catalog's options of this cell.</summary>
	public List<ConfigOption> Destinations { get; } = new List<ConfigOption>();
}

/// <summary>
/// An entry of the warning catalog (a row of the cell list whose code starts with '8'), with the cell it
/// belongs to, or null.
/// </summary>
internal sealed class ConfigOption
{
	public ConfigOption(string code, string name, CellInfo page)
	{
		Code = code;
		Name = name;
		Page = page;
	}

	public string Code { get; }
	public string Name { get; }
	public CellInfo Page { get; }
}
