/*
 * Holds the cells read from CSV rows, keyed by their nine-character id. Each cell is registered
 * with the category that the provider returns for the id's first three characters. LoadEntries
 * replaces the whole set, while the indexer and FindByCode only read it.
 */
using BosMon.Exceptions;
using BosMon.Utils;
using System.Collections.Generic;

/// <summary>
/// The collection of weather warning cells.
/// </summary>
internal sealed class LocationTable
{
	private CsvRecordSet provider;

	private Dictionary<string, CellInfo> cells = new Dictionary<string, CellInfo>();

	public LocationTable(CsvRecordSet provider)
	{
		if (provider == null) {
			throw new BosMonArgumentNullException();
		}
		this.provider = provider;
	}

	public CsvRecordSet GetProvider()
	{
		return this.provider;
	}

	public List<ConfigCategory> GetCategories() => provider.Categories;

	public CellInfo this[string key] {
		get {
			CellInfo result;
			if (this.cells.TryGetValue(key, out result)) {
				return result;
			}
			return null;
		}
	}

	public CellInfo FindByCode(string code)
	{
		// Codes must be exactly five characters. Characters 1 to 5 of each key are compared, so
		// key 123456789 matches code 23456, and the first match in dictionary order wins.
		if (code.Length != 5) {
			throw new BosMonArgumentException();
		}
		foreach (KeyValuePair<string, CellInfo> keyValuePair in cells) {
			if (keyValuePair.Key.Substring(1, 5) == code) {
				return keyValuePair.Value;
			}
		}
		return null;
	}

	public void LoadEntries(CSVReader reader)
	{
		this.cells.Clear();
		for (;;) {
			List<string> list = reader.ReadRow();
			if (list == null) {
				break;
			}
			// A row is skipped unless it has two or more fields, a nine-character first field, a
			// non-empty second field, and a first character other than '#' or '8'. A repeated id
			// makes Add throw after the cell was already added to its category.
			if (list.Count >= 2 && list[0].Length == 9 && list[1].Length > 0 && list[0][0] != '#' && list[0][0] != '8') {
				string key = list[0].Substring(0, 3);
				ConfigCategory category = provider.GetCategory(key);
				CellInfo cellInfo = new CellInfo(list[0], category, list[1]);
				category.AddCell(cellInfo);
				cells.Add(list[0], cellInfo);
			}
		}
	}
}
