using System.Collections.Generic;
using BosMon.Exceptions;
using BosMon.Utils;

/// <summary>
/// The warning catalog: the rows of the cell list that the location table leaves out, those whose code
/// starts with '8'. Characters 1 to 5 of such a code name the cell it belongs to (LocationTable.FindByCode);
/// an entry without a cell belongs to the region of its cell's code, else to the region of its own code.
/// </summary>
internal sealed class WarningCatalog
{
	private readonly CsvRecordSet records;
	private readonly LocationTable table;
	private readonly Dictionary<string, ConfigOption> options = new Dictionary<string, ConfigOption>();

	public WarningCatalog(CsvRecordSet records, LocationTable table)
	{
		if (records == null || table == null)
			throw new BosMonArgumentNullException();
		this.records = records;
		this.table = table;
	}

	public ConfigOption this[string code] => options.TryGetValue(code, out ConfigOption option) ? option : null;

	public List<ConfigCategory> GetDestinationSetList() => records.Categories;

	public void Load(CSVReader reader)
	{
		options.Clear();
		for (List<string> row = reader.ReadRow(); row != null; row = reader.ReadRow())
		{
			if (row.Count < 2 || row[0].Length != 9 || row[0][0] != '8' || row[1].Length == 0)
				continue;
			CellInfo cell = table.FindByCode(row[0].Substring(1, 5));
			ConfigOption option = new ConfigOption(row[0], row[1], cell);
			cell?.Destinations.Add(option);
			(cell?.Category ?? records.GetCategory(row[0].Substring(0, 3))).SingleDestinations.Add(option);
			options[row[0]] = option;
		}
	}
}
