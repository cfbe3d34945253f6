/*
 * Builds a statement string that assigns values to named columns of one table, checked against the
 * table's known column list. Column and table names are wrapped by QuoteIdentifier; values are
 * trimmed and appended as given, after primaryKeyPattern matches are stripped from primary key
 * values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BosMon;
using BosMon.DBManagement;
using BosMon.Exceptions;
using BosMon.Prefs;
using MySqlConnector;

internal static class SqlClauseBuilder {
	/// <summary>
	/// Built once and shared; it matches case-insensitively and culture-invariantly.
	/// </summary>
	private static readonly Regex primaryKeyPattern = new Regex(LocalizedStrings.hh(-517924711), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

	public static string BuildUpdateStatement(string table, string[] values, IReadOnlyCollection<string> columns, IReadOnlyList<DbColumnInfo> tableColumns) {
		if (table == null || values == null || columns == null || tableColumns == null) throw new BosMonArgumentNullException();
		if (columns.Count == 0) throw new BosMon.Exceptions.BosMonArgumentException(LocalizedStrings.hh(-517924764));
		if (tableColumns.Count == 0) throw new BosMon.Exceptions.BosMonNotFoundException(LocalizedStrings.hh(-517924800) + table + LocalizedStrings.hh(-517924770));

		Dictionary<string, string> valueMap = new Dictionary<string, string>();
		// values is a flat array of name, value, name, value; a trailing unpaired name is ignored
		// and a repeated name keeps its last value. For { "a", "1", "b" } only a maps to 1.
		for (Int32 p = 0; p + 1 < values.Length; p += 2) valueMap[values[p]] = values[p + 1];
		List<string> assignments = new List<string>();
		// Assignments follow the order of columns, not of values; any column lacking a value or
		// missing from tableColumns throws.
		foreach (string column in columns) {
			string value;
			if (!valueMap.TryGetValue(column, out value)) throw new BosMon.Exceptions.BosMonArgumentException(LocalizedStrings.hh(-517924831) + column + LocalizedStrings.hh(-517924816));
			DbColumnInfo info = tableColumns.FirstOrDefault((DbColumnInfo candidate) => candidate.Name == column);
			if (info == null) throw new BosMon.Exceptions.BosMonArgumentException(LocalizedStrings.hh(-517924831) + column + LocalizedStrings.hh(-517924372) + table + LocalizedStrings.hh(-517924407));
			// For primary key columns every match of primaryKeyPattern is removed from the value
			// before it is trimmed.
			if (info.IsPrimaryKey) value = primaryKeyPattern.Replace(value, string.Empty);
			assignments.Add(LocalizedStrings.hh(-517924414) + QuoteIdentifier(column) + LocalizedStrings.hh(-517924400) + value.Trim());
		}
		return LocalizedStrings.hh(-517924440) + QuoteIdentifier(table) + LocalizedStrings.hh(-517924400) + string.Join(LocalizedStrings.hh(-517926426), assignments) + LocalizedStrings.hh(-517926178);
	}

	/// <summary>
	/// First replaces each quote string inside the name with a second string, then wraps the result
	/// in the quote string.
	/// </summary>
	private static string QuoteIdentifier(string identifier) {
		string quote = LocalizedStrings.hh(-517924421);
		string name = identifier;
		return quote + name.Replace(LocalizedStrings.hh(-517924421), LocalizedStrings.hh(-517924429)) + LocalizedStrings.hh(-517924421);
	}
}
