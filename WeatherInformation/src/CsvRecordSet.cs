using System.Collections.Generic;
using BosMon.Utils;

/// <summary>
/// The regions (categories) of the warning cells, read from the region list: rows of a three-character
/// key and a name. A cell's region is named by the first three characters of its code.
/// </summary>
internal sealed class CsvRecordSet
{
	private readonly List<ConfigCategory> categories = new List<ConfigCategory>();

	public List<ConfigCategory> Categories => categories;

	public void Load(CSVReader reader)
	{
		for (List<string> row = reader.ReadRow(); row != null; row = reader.ReadRow())
		{
			if (row.Count >= 2 && row[0].Length == 3 && row[0][0] != '#')
				GetCategory(row[0]).Name = row[1];
		}
	}

	/// <summary>
	/// The category of the key, made (named by its key) where the region list has none.
	/// </summary>
	public ConfigCategory GetCategory(string key)
	{
		ConfigCategory category = categories.Find(c => c.Key == key);
		if (category == null)
		{
			category = new ConfigCategory(key);
			categories.Add(category);
		}
		return category;
	}
}

/// <summary>
/// A region: its cells, and the catalog's options that belong to no cell.
/// </summary>
internal sealed class ConfigCategory
{
	public ConfigCategory(string key)
	{
		Key = key;
		Name = key;
	}

	public string Key { get; }
	public string Name { get; set; }
	public List<CellInfo> Cells { get; } = new List<CellInfo>();
	public List<ConfigOption> SingleDestinations { get; } = new List<ConfigOption>();

	public void AddCell(CellInfo cell) => Cells.Add(cell);
}
